namespace BrataRen.Framework.Core
{
    /// <summary>
    /// The platform the app is built for.
    /// </summary>
    public enum GGPlatform
    {
        ANDROID
    }
}
