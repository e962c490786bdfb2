/*
 * Turns each log call into a LogFormatter that carries the shared Configuration, the current local
 * time, the level, the writer's Category, the message and an optional color, and passes it to the
 * plugin given at construction. The level helpers differ only in the level they pass and never set
 * a color.
 */
using BrataRen.Framework.Logger.Plugin;


namespace BrataRen.Framework.Logger
{
    public class LogWriter
    {
        private readonly Category category;
        private readonly IPlugin plugin;
        private readonly Configuration configuration;

        public LogWriter(Category category, IPlugin plugin, Configuration configuration)
        {
            this.category = category;
            this.plugin = plugin;
            this.configuration = configuration;
        }

        public void Log(LogLevel i_logLevel, string i_message, string i_color = null)
        {
            // The timestamp is taken here, when Log is called, rather than inside the plugin.
            var message = new LogFormatter(configuration, System.DateTime.Now,
                    i_logLevel, category, i_message, i_color);
            plugin.Write(message);
        }

        public void Debug(string i_message)
        {
            Log(LogLevel.Debug, i_message);
        }

        public void Verbose(string i_message)
        {
            Log(LogLevel.Verbose, i_message);
        }

        public void Info(string i_message)
        {
            Log(LogLevel.Info, i_message);
        }

        public void Warning(string i_message)
        {
            Log(LogLevel.Warning, i_message);
        }

        public void Critical(string i_message)
        {
            Log(LogLevel.Critical, i_message);
        }

        public void Fatal(string i_message)
        {
            Log(LogLevel.Fatal, i_message);
        }
    }
}
