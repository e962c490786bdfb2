namespace BrataRen.Framework.Services.Database
{
    /// <summary>
    /// A storage backend that the persistency service keeps in sync with its cache.
    /// </summary>
    public interface IDataStoreAdapter : IService, IWDataStore, IRDataStore
    {
    }
}
