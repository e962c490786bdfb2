/*
 * Holds one log entry together with the logger configuration and turns it into a single line of
 * text. isEnabled decides whether the entry should be written at all: the global switch must be on
 * and the category must accept the level. BuildMessage builds the line from the inside out. The
 * message is prefixed first with the category and level, then with the timestamp, then with a
 * fixed tag, and the colour is wrapped last.
 */
using System;

namespace BrataRen.Framework.Logger {
    public class LogFormatter {
        public LogFormatter(Configuration i_configuration, DateTime i_timestamp, LogLevel i_logLevel, Category i_category, string i_message, string i_color = null) {
            configuration = i_configuration;
            timestamp = i_timestamp;
            logLevel = i_logLevel;
            category = i_category;
            message = i_message;
            color = i_color;
        }

        public Configuration configuration { get; internal set; }
        public DateTime timestamp          { get; internal set; }
        public LogLevel logLevel           { get; internal set; }
        public Category category           { get; internal set; }
        public string message              { get; internal set; }
        public string color                { get; internal set; }

        public bool isEnabled {
            get { return configuration.enabled && category.IsEnabled(logLevel); }
        }

        public string BuildMessage() {
            string formatted = String.Empty;

            // When the configuration says categories are formatted manually, the "[category]" tag
            // is left out here.
            if (!configuration.formatCategoryManually) {
                formatted = "[" + category.GetName() + "] ";
            }

            // Custom entries are labelled as Debug. For example, level Warning, category "Net" and
            // message "hi" give "[Warning] [Net] hi".
            formatted = "[" + (logLevel == LogLevel.Custom ? LogLevel.Debug.ToString() : logLevel.ToString()) + "] " + formatted + message;

            if (configuration.timestamp) {
                // timestampFormat is a String.Format pattern whose argument 0 is the entry's
                // timestamp.
                formatted = String.Format( configuration.timestampFormat, timestamp ) + " " + formatted;
            }

            formatted = "[GG] " + formatted;

            if (logLevel == LogLevel.Custom && !String.IsNullOrEmpty(color)) {
                // Only Custom entries with a colour are wrapped in Unity rich-text colour tags,
                // and the tags enclose the whole line including the prefixes.
                formatted = "<color=" + color + ">" + formatted + "</color>";
            }

            return formatted;
        }
    }
}
