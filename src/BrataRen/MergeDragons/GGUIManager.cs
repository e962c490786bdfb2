using UnityEngine;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Tells which of the game's screens is showing. A screen counts as showing while its
    /// component is on an active object in the scene.
    /// </summary>
    public class GGUIManager
    {
        public enum ScreenId
        {
            Settings
        }

        private static GGUIManager instance;

        public static GGUIManager Instance
        {
            get
            {
                if (instance == null)
                    instance = new GGUIManager();
                return instance;
            }
        }

        private GGUIManager()
        {
        }

        public bool IsActiveScreen(ScreenId i_screen)
        {
            switch (i_screen)
            {
                case ScreenId.Settings:
                    // The settings screen is the cloud save settings dialog.
                    Modal_CloudSaveSettings settings = Object.FindObjectOfType<Modal_CloudSaveSettings>();
                    return settings != null && settings.gameObject.activeInHierarchy;
                default:
                    return false;
            }
        }
    }
}
