/*
 * Hands out LogWriter objects through a lazily created single GGLogger that holds one plugin
 * container, one Configuration and one Category per name. Every writer shares the same container
 * and Configuration, and writers made for the same name share that name's Category. Filter rules
 * are kept in order and applied both to existing categories and, by replay, to any category
 * created later, so SetFilterRule and GetLogWriter can be called in either order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrataRen.Framework.Logger.Plugin;

namespace BrataRen.Framework.Logger
{
    public class GGLogger
    {
        public static string DEFAULT_MOCK_LOG_COLOR = "#ff00ffff";

        public static string COLOR__RED = "#ff0000ff";
        public static string COLOR__GREEN = "#00ff00ff";
        public static string COLOR__BLUE = "#0000ffff";
        public static string COLOR__YELLOW = "#ffff00ff";
        private static GGLogger instance;

        private PluginContainer pluginContainer = new PluginContainer();
        private Configuration configuration = new Configuration();
        private List<string> rulesStartedToBegining = new List<string>();
        private Dictionary<string, Category> categories = new Dictionary<string, Category>();

        private GGLogger()
        {
        }

        public static LogWriter GetLogWriter(string i_category = "Global")
        {
            return GetInstance().GetWriterInstance(i_category);
        }

        /// <summary>
        /// Type.Name leaves out the namespace, so two types with the same name in different
        /// namespaces share one category unless the full name is asked for.
        /// </summary>
        public static LogWriter GetLogWriter(Type i_type, bool i_useFullClassname = false)
        {
            if (i_useFullClassname)
                return GetInstance().GetWriterInstance(i_type.FullName);
            return GetInstance().GetWriterInstance(i_type.Name);
        }

        public static LogWriter GetLogWriter<T>(bool i_useFullClassname = false)
        {
            if (i_useFullClassname)
                return GetInstance().GetWriterInstance(typeof(T).FullName);
            return GetInstance().GetWriterInstance(typeof(T).Name);
        }

        public static void SetFilterRule(string i_rule)
        {
            GetInstance().ApplyFilterRuleToCategories(i_rule);
        }

        public static PluginContainer GetPluginContainer()
        {
            return GetInstance().pluginContainer;
        }

        /// <summary>
        /// The PlatformNativeLoggerPlugin is added only when the container has no plugin yet, so
        /// plugins added through GetPluginContainer before the first writer is requested keep that
        /// default out. Each call builds a new LogWriter; only the Category is reused.
        /// </summary>
        private LogWriter GetWriterInstance(string i_category)
        {
            if (!pluginContainer.HasPlugin())
                pluginContainer.AddPlugin(new PlatformNativeLoggerPlugin());
            return new LogWriter(CreateCategoryInstance(i_category), pluginContainer, configuration);
        }

        /// <summary>
        /// Null or empty names throw ArgumentException. A new category receives every stored rule
        /// in the order the rules were set, matching what the existing categories got.
        /// </summary>
        private Category CreateCategoryInstance(string i_category)
        {
            if (string.IsNullOrEmpty(i_category))
                throw new ArgumentException("Category cannot be empty or null.");
            Category category = null;

            if (!categories.ContainsKey(i_category))
            {
                category = new Category(i_category);
                categories.Add(i_category, category);

                int numRules = rulesStartedToBegining.Count;

                for (int r = 0; r < numRules; r++)
                {
                    category.SetFilterRule(rulesStartedToBegining[r]);
                }
            }
            else
                category = categories[i_category];

            return category;
        }

        private void ApplyFilterRuleToCategories(string i_rule)
        {
            // Rules are never removed or checked for duplicates, so setting the same rule twice
            // stores it twice and applies it twice.
            rulesStartedToBegining.Add(i_rule);

            int numCategories = categories.Count;

            for (int c = 0; c < numCategories; c++)
            {
                categories.ElementAt(c).Value.SetFilterRule(i_rule);
            }
        }
        
        private static GGLogger GetInstance()
        {
            if (instance == null) instance = new GGLogger();
            return instance;
        }

    }
}
