namespace BrataRen.Framework.Services.Advertising
{
    /// <summary>
    /// Where a banner is placed on the screen.
    /// </summary>
    public enum BannerPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        Centered,
        BottomLeft,
        BottomCenter,
        BottomRight
    }
}
