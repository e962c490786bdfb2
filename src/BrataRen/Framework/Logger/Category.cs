using System.Collections.Generic;

namespace BrataRen.Framework.Logger
{
    /// <summary>
    /// A named log category with an on/off switch per level. Every level starts on; filter rules
    /// that concern this category switch levels on or off, later rules overriding earlier ones.
    /// </summary>
    public class Category
    {
        private readonly string name;
        private readonly Dictionary<LogLevel, bool> enabledLevels = new Dictionary<LogLevel, bool>();

        public Category(string i_name)
        {
            name = i_name;
        }

        public string GetName()
        {
            return name;
        }

        public bool IsEnabled(LogLevel i_logLevel)
        {
            bool enabled;
            return !enabledLevels.TryGetValue(i_logLevel, out enabled) || enabled;
        }

        /// <summary>
        /// Throws, as LoggerRuleProcessor does, for a rule that is not of the form "category=value".
        /// </summary>
        public void SetFilterRule(string i_rule)
        {
            foreach (KeyValuePair<LogLevel, bool> level in LoggerRuleProcessor.GetAffectedLogLevelsByRule(i_rule, name))
            {
                enabledLevels[level.Key] = level.Value;
            }
        }
    }
}
