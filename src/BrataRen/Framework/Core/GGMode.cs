namespace BrataRen.Framework.Core
{
    /// <summary>
    /// The run mode of the app, given in its config.
    /// </summary>
    public enum GGMode
    {
        PRODUCTION
    }
}
