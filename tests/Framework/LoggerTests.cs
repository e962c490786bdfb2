/*
 * Checks the GGLogger pipeline. Log writers deliver entries to the plugins in a plugin container,
 * filter rules parsed by LoggerRuleProcessor switch log levels on or off per category, and
 * LogFormatter builds the final text and decides whether an entry is enabled at all. The first
 * test uses the global container and global rules, so its categories carry an fwtest prefix and
 * its plugin is removed in finally. The other tests build their own Category, Configuration and
 * PluginContainer objects.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Logger.Plugin;
using Xunit;

namespace Tests.Framework
{
    public class LoggerTests
    {
        static Dictionary<LogLevel, bool> Rule(string rule, string category) => LoggerRuleProcessor.GetAffectedLogLevelsByRule(rule, category);

        [Fact]
        public void Writer_Delivers_Enabled_Entries_And_Rules_Switch_Levels_Off()
        {
            PluginContainer container = GGLogger.GetPluginContainer();
            TestPlugin plugin = new TestPlugin();
            container.AddPlugin(plugin);
            try
            {
                LogWriter writer = GGLogger.GetLogWriter("fwtest.writer");
                writer.Info("hello");
                Assert.Equal("hello", plugin.Peek().message);
                Assert.Equal(LogLevel.Info, plugin.Peek().logLevel);

                // One rule can list several levels joined by |, so here info and debug go off for
                // this category while warning stays on.
                GGLogger.SetFilterRule("fwtest.writer.info|debug=0");
                writer.Info("muted");
                writer.Debug("muted too");
                // Peek still showing hello proves that neither muted entry reached the plugin.
                Assert.Equal("hello", plugin.Peek().message);
                writer.Warning("loud");
                Assert.Equal("loud", plugin.Peek().message);

                // A rule set before the category exists reaches it when it is created.
                GGLogger.SetFilterRule("fwtest.late.warning=false");
                GGLogger.GetLogWriter("fwtest.late").Warning("late");
                Assert.Equal("loud", plugin.Peek().message);
                // Writers of one name share one category.
                GGLogger.GetLogWriter("fwtest.writer").Info("shared");
                Assert.Equal("loud", plugin.Peek().message);
            }
            finally
            {
                // Removing the plugin in finally keeps it out of the shared container even when an
                // assertion fails.
                container.RemovePlugin(plugin);
            }
        }

        [Fact]
        public void Rules_Match_Category_Prefix_And_Wildcards()
        {
            // Surrounding spaces are ignored, and 0 means off for each listed level.
            Assert.Equal(new Dictionary<LogLevel, bool> { { LogLevel.Info, false }, { LogLevel.Warning, false } }, Rule(" game.ui.info|warning=0 ", "game.ui"));
            // A rule for a deeper category does not reach its parent.
            Assert.Empty(Rule("game.ui.info=1", "game"));
            // game.uix does not match game.ui, so a category must match whole dotted parts, not
            // just a leading text prefix.
            Assert.Empty(Rule("game.uix.info=1", "game.ui"));
            Assert.Empty(Rule("other.info=1", "game.ui"));
            Assert.Equal(new Dictionary<LogLevel, bool> { { LogLevel.Debug, true } }, Rule("*.debug=true", "anything"));
            // An empty level list under * turns all seven levels on.
            Dictionary<LogLevel, bool> all = Rule("*.=1", "x");
            Assert.Equal(7, all.Count);
            Assert.All(all.Values, Assert.True);
            // A * part after game matches game.ui but not gamer.ui, whose first part differs.
            Assert.Equal(new Dictionary<LogLevel, bool> { { LogLevel.Debug, false } }, Rule("game.*.debug=0", "game.ui"));
            Assert.Empty(Rule("game.*.debug=0", "gamer.ui"));
            // Level names are matched case-sensitively; unknown tokens are dropped.
            Assert.Equal(new Dictionary<LogLevel, bool> { { LogLevel.Fatal, true } }, Rule("a.Info|fatal|nope=1", "a"));
        }

        [Theory]
        [InlineData("game.ui.info=yes")]
        [InlineData("game.ui.info")]
        [InlineData("game.ui.=1")]
        public void Invalid_Rules_Throw(string rule)
        {
            // Each case is malformed: a value that is not an accepted boolean, no = sign, or an
            // empty level list after a named category, which throws even though *.=1 is accepted.
            Assert.ThrowsAny<Exception>(() => Rule(rule, "game.ui"));
        }

        [Fact]
        public void Formatter_Builds_Prefixes_Timestamp_And_Colour()
        {
            Category category = new Category("cat");
            Configuration config = new Configuration { timestamp = false };
            DateTime time = new DateTime(2020, 5, 6, 7, 8, 9);

            Assert.Equal("[GG] [Info] [cat] msg", new LogFormatter(config, time, LogLevel.Info, category, "msg", "#ff0000ff").BuildMessage());
            // Custom entries are labelled Debug, and a colour argument wraps the whole line in a
            // color tag; without one the line stays plain.
            Assert.Equal("<color=#ff0000ff>[GG] [Debug] [cat] msg</color>", new LogFormatter(config, time, LogLevel.Custom, category, "msg", "#ff0000ff").BuildMessage());
            Assert.Equal("[GG] [Debug] [cat] msg", new LogFormatter(config, time, LogLevel.Custom, category, "msg").BuildMessage());

            config.timestamp = true;
            config.timestampFormat = "{0:yyyy-MM-dd}";
            config.formatCategoryManually = true;
            // The time is passed as argument 0 to timestampFormat, and formatCategoryManually
            // leaves the category out of the prefix.
            Assert.Equal("[GG] 2020-05-06 [Warning] msg", new LogFormatter(config, time, LogLevel.Warning, category, "msg").BuildMessage());
        }

        [Fact]
        public void Formatter_Is_Enabled_Only_With_Config_On_And_Level_On()
        {
            Category category = new Category("fwtest.fmt");
            Configuration config = new Configuration();
            Assert.True(new LogFormatter(config, DateTime.Now, LogLevel.Verbose, category, "m").isEnabled);
            category.SetFilterRule("fwtest.fmt.verbose=0");
            Assert.False(new LogFormatter(config, DateTime.Now, LogLevel.Verbose, category, "m").isEnabled);
            // A rule that turns verbose off leaves other levels, such as Fatal, enabled.
            Assert.True(new LogFormatter(config, DateTime.Now, LogLevel.Fatal, category, "m").isEnabled);
            category.SetFilterRule("fwtest.fmt.verbose=1");
            Assert.True(new LogFormatter(config, DateTime.Now, LogLevel.Verbose, category, "m").isEnabled);
            // Switching the configuration off disables every level, whatever the category's rules
            // say.
            config.enabled = false;
            Assert.False(new LogFormatter(config, DateTime.Now, LogLevel.Fatal, category, "m").isEnabled);
        }

        [Fact]
        public void Plugin_Container_Holds_One_Plugin_Per_Exact_Type()
        {
            PluginContainer container = new PluginContainer();
            TestPlugin first = new TestPlugin();
            container.AddPlugin(first);
            // A second instance of the same type is refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => container.AddPlugin(new TestPlugin()));
            Assert.Same(first, container.GetPlugin<TestPlugin>());
            // A lookup by the IPlugin type finds nothing, so plugins are matched by their exact
            // type, not by interface.
            Assert.False(container.HasPlugin<IPlugin>());

            // Write passes the entry on to the held plugin, which receives the message unchanged.
            container.Write(new LogFormatter(new Configuration(), DateTime.Now, LogLevel.Info, new Category("c"), "through"));
            Assert.Equal("through", first.Peek().message);
            container.RemovePlugin(first);
            Assert.False(container.HasPlugin());
        }
    }
}
