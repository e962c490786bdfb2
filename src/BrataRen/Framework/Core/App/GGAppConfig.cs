/*
 * Carries the app's settings into GGApp.Init as fixed values. The constructor copies each argument
 * into a property whose setter is private, so no outside code changes a config once it is built.
 * No argument is checked, so any of the A/B callbacks may be null and whatever receives them has
 * to allow for that.
 */
using BrataRen.Framework.Services.ABTest;

namespace BrataRen.Framework.Core.App
{
    /// <summary>
    /// What the app hands to GGApp.Init: its id, the A/B test callbacks and, optionally, its run
    /// mode (null means production).
    /// </summary>
    public class GGAppConfig
    {
        public GGAppConfig(string i_ggAppID,
            ABTestService.RegisterSuccessCallback i_onABTestRegisterSuccess,
            ABTestService.RegisterErrorCallback i_onABTestRegisterError,
            ABTestService.ExitTestCallback i_onABTestExitTest,
            ABTestService.ABTestBootFlowCompletedCallback i_onABTestBootFlowCompleted,
            GGMode? i_mode)
        {
            GGAppID = i_ggAppID;
            OnABTestRegisterSuccess = i_onABTestRegisterSuccess;
            OnABTestRegisterError = i_onABTestRegisterError;
            OnABTestExitTest = i_onABTestExitTest;
            OnABTestBootFlowCompleted = i_onABTestBootFlowCompleted;
            Mode = i_mode;
        }

        public string GGAppID { get; private set; }
        public ABTestService.RegisterSuccessCallback OnABTestRegisterSuccess { get; private set; }
        public ABTestService.RegisterErrorCallback OnABTestRegisterError { get; private set; }
        public ABTestService.ExitTestCallback OnABTestExitTest { get; private set; }
        public ABTestService.ABTestBootFlowCompletedCallback OnABTestBootFlowCompleted { get; private set; }
        public GGMode? Mode { get; private set; }
    }
}
