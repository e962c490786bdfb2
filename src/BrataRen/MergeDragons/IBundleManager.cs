using BrataRen.Framework.Services;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// Service that holds the offer bundles and runs their timers.
    /// </summary>
    public interface IBundleManager : IService
    {
        BundleData GetBundle(string i_bundleId);

        void RefreshBundleData();

        void StartBundleTimer(string i_bundleID, bool i_listen = true);

        void StopBundleTimer(string i_bundleID);

        void CreateLootContentsFromBundle(BundleData i_bundleData, DrawnObject i_bundleChestDrawnObject);
    }
}
