/*
 * Returns a new Android backend on every call, passing the test flag through.
 */
namespace BrataRen.Framework.Services.Advertising
{
    public static class AdUnitIDStoreBackendFactory
    {
        public static AdUnitIDStoreBackendAbstract Create(bool testMode = false)
        {
            return new AdUnitIDStoreBackendAndroid(testMode);
        }
    }
}
