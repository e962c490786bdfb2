namespace BrataRen.Framework.Services.Database
{
    /// <summary>
    /// Read side of a key/value store. Each getter returns its default for a missing key.
    /// </summary>
    public interface IRDataStore
    {
        object this[object key, object defaultValue] { get; }

        bool HasKey(object key);
        long GetLong(object key, long def);
        int GetInt(object key, int def);
        string GetString(object key, string def = null);
        bool GetBool(object key, bool def = false);
    }
}
