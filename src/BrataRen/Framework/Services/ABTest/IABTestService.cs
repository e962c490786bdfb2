namespace BrataRen.Framework.Services.ABTest
{
    /// <summary>
    /// The A/B test service. It places the user in a test while the app boots.
    /// </summary>
    public interface IABTestService : IService
    {
        /// <summary>
        /// True from Start until the boot flow has completed, successfully or not.
        /// </summary>
        bool IsABTestLoading();
    }
}
