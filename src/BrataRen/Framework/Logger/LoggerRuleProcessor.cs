/*
 * Turns one text rule such as "game.*.debug|info=true" into a map from the log levels it affects
 * to an on/off value for one category. The method checks the rule's shape, finds the part of the
 * rule that applies to the category, and reads level names from what is left. The static map of
 * lowercase level names is the lookup for those names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;


namespace BrataRen.Framework.Logger
{
    public static class LoggerRuleProcessor
    {
        private static readonly System.Collections.Generic.Dictionary<LogLevel, string> logLevelStringMap = new System.Collections.Generic.Dictionary<LogLevel, string>
        {
            {LogLevel.Verbose, LogLevel.Verbose.ToString().ToLower()},
            {LogLevel.Debug, LogLevel.Debug.ToString().ToLower()},
            {LogLevel.Info, LogLevel.Info.ToString().ToLower()},
            {LogLevel.Warning, LogLevel.Warning.ToString().ToLower()},
            {LogLevel.Critical, LogLevel.Critical.ToString().ToLower()},
            {LogLevel.Fatal, LogLevel.Fatal.ToString().ToLower()},
			{LogLevel.Custom, LogLevel.Custom.ToString().ToLower()}
        };

        public static Dictionary<LogLevel, bool> GetAffectedLogLevelsByRule (string i_rule, string i_category)
        {
            i_rule = i_rule.Trim();

            Dictionary<LogLevel, bool> results = new Dictionary<LogLevel, bool>();

            // The whole rule must be name=value, with the value exactly 0, false, 1 or true.
            // Anything else, such as TRUE, throws.
            Match match = Regex.Match(i_rule, "^([^=]+)=(0|false|1|true)$");

            if (!match.Success)
                throw new Exception("Invalid Rule. For example: category.subcategory=true");

            i_rule = match.Groups[1].Value;
            string valueText = match.Groups[2].Value;
            bool value = valueText == "0" || valueText == "false" ? false : true;


            string relativeRule = null;
            bool matchRuleMore = false;

            // A "*." after a prefix applies only when the category is longer than that prefix and
            // starts with it. For example, "game.*.debug" with category "game.ui" gives "*.debug".
            // A leading "*." applies to every category. Otherwise the rule must start with the
            // category plus a dot. A rule that fits none of these returns an empty map.
            int indexOfAllLogs = i_rule.IndexOf("*.", StringComparison.Ordinal);
            if (indexOfAllLogs > 0)
            {
                string ruleBase = i_rule.Substring(0, indexOfAllLogs);
                if (ruleBase.Length < i_category.Length && i_category.Substring(0, ruleBase.Length) == ruleBase)
                    relativeRule = i_rule.Substring(indexOfAllLogs);
            }
            else

                if (indexOfAllLogs == 0)
                relativeRule = i_rule;
            else
                    if (i_rule.Length > i_category.Length && i_rule.Substring(0, i_category.Length + 1) == i_category + ".")
            {
                // For rule "game.ui.verbose" and category "game.ui", this leaves ".verbose", and a
                // level name is now required.
                relativeRule = i_rule.Substring(i_category.Length);
                matchRuleMore = true;
            }

            if (!string.IsNullOrEmpty(relativeRule))
            {
                // Stripping leading stars and dots leaves the level list. If nothing is left, a
                // wildcard rule covers every level, but a category rule throws.
                relativeRule = relativeRule.TrimStart(new[] { '*', '.' });
                if (string.IsNullOrEmpty(relativeRule))
                {
                    if (matchRuleMore)
                        throw new Exception("Invalid rule for Logger. You should also enter a log level at the end of rule. For Example: logcategory.debug|info|verbose");

                    results.Add(LogLevel.Verbose, value);
                    results.Add(LogLevel.Debug, value);
                    results.Add(LogLevel.Info, value);
                    results.Add(LogLevel.Warning, value);
                    results.Add(LogLevel.Critical, value);
                    results.Add(LogLevel.Fatal, value);
                    results.Add(LogLevel.Custom, value);
                    return results;
                }


                // Level names are joined by |. Names not in the map, including ones with different
                // case, are skipped. A name listed twice makes Dictionary.Add throw.
                var rules = relativeRule.IndexOf("|", StringComparison.Ordinal) > -1 ? relativeRule.Split('|') : new[] { relativeRule };

                for (int i = 0, length = rules.Length; i < length; i++)
                    if (logLevelStringMap.Values.Contains(rules[i]))
                        results.Add(logLevelStringMap.FirstOrDefault(x => x.Value == rules[i]).Key, value);

            }

            return results;
        }

    }
}
