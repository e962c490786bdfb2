namespace BrataRen.Framework.Services.Database
{
    /// <summary>
    /// Write side of a key/value store. flush asks the store to persist right away.
    /// </summary>
    public interface IWDataStore
    {
        object this[object key] { set; }

        void SetFloat(object key, float valueToSet, bool flush = false);
        void SetLong(object key, long valueToSet, bool flush = false);
        void SetInt(object key, int valueToSet, bool flush = false);
        void SetString(object key, string valueToSet, bool flush = false);
        void SetBool(object key, bool valueToSet, bool flush = false);

        void Remove(object key);
        object[] GetKeys();
        void PersistData();
        void DeleteAll();
    }
}
