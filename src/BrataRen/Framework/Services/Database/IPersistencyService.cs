namespace BrataRen.Framework.Services.Database
{
    /// <summary>
    /// The local database service: one key/value store over any number of backends, which tells
    /// its listeners about every value set.
    /// </summary>
    public interface IPersistencyService : IService, IWDataStore, IRDataStore, IListenable<object>
    {
    }
}
