namespace BrataRen.Framework.Services.Advertising
{
    /// <summary>
    /// Device class an ad unit is meant for. PHONE is the same class as MOBILE.
    /// </summary>
    public enum AdDeviceType
    {
        MOBILE,
        TABLET,
        PHONE = MOBILE
    }
}
