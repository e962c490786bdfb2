namespace BrataRen.Framework.Logger
{
    /// <summary>
    /// Severity of a log entry. Custom is printed with the Debug tag and may carry a colour.
    /// </summary>
    public enum LogLevel
    {
        Verbose,
        Debug,
        Info,
        Warning,
        Critical,
        Fatal,
        Custom
    }
}
