namespace BrataRen.Framework.Services.Verification
{
    /// <summary>
    /// A store purchase receipt with the app and user it belongs to.
    /// </summary>
    public interface IReceipt
    {
        string appId { get; }
        string bundleId { get; }
        string appVersion { get; }
        string userId { get; }
        string productId { get; }
        string receipt { get; }
        string signature { get; }
    }
}
