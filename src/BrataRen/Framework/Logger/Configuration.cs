namespace BrataRen.Framework.Logger
{
    /// <summary>
    /// Output settings shared by every writer of the logger.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// When false, no entry counts as enabled, whatever the category rules say.
        /// </summary>
        public bool enabled = true;

        /// <summary>
        /// When true, the formatter leaves the "[Category] " part out of the message.
        /// </summary>
        public bool formatCategoryManually = false;

        public bool timestamp = true;

        /// <summary>
        /// Composite format string with the timestamp as argument 0.
        /// </summary>
        public string timestampFormat = "{0:yyyy-MM-dd HH:mm:ss.fff}";
    }
}
