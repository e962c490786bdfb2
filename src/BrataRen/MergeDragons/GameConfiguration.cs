namespace BrataRen.Mergeforces.Firebase
{
    /// <summary>
    /// Build-wide configuration of the game. The build targets Android only, as the core app
    /// context does (CoreAppContextInitializer fixes the platform to Android).
    /// </summary>
    public class GameConfiguration
    {
        private static GameConfiguration instance;

        public static GameConfiguration Instance
        {
            get
            {
                if (instance == null)
                    instance = new GameConfiguration();
                return instance;
            }
        }

        public Platform platform;

        private GameConfiguration()
        {
            platform = Platform.Android;
        }
    }
}
