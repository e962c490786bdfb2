namespace BrataRen.Framework.Core
{
    /// <summary>
    /// The backend environment the app talks to.
    /// </summary>
    public enum GGEnvironment
    {
        UNKNWON,
        DEVELOPMENT,
        TEST,
        STAGING,
        PRODUCTION
    }
}
