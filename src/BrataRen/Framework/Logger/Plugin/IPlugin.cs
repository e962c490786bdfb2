namespace BrataRen.Framework.Logger.Plugin
{
    /// <summary>
    /// A destination for log entries.
    /// </summary>
    public interface IPlugin
    {
        void Write(LogFormatter i_logFormatter);
    }
}
