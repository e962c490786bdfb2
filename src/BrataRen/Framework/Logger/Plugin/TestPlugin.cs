/*
 * Collects enabled log formatters in memory so a test can check the most recent entry and reset
 * between cases.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Logger.Plugin
{
    public class TestPlugin : IPlugin
    {
        /// <summary>
        /// Used as a stack: it grows with every enabled Write until Clear is called.
        /// </summary>
        private List<LogFormatter> stack = new List<LogFormatter>();

        public TestPlugin() { }

        public void Write(LogFormatter i_logFormatter)
        {
            // Disabled formatters are dropped, so Peek never returns them.
            if (!i_logFormatter.isEnabled)
                return;

            stack.Add(i_logFormatter);
        }

        /// <summary>
        /// Returns the last written formatter without removing it, or null when nothing has been
        /// written since the last Clear.
        /// </summary>
        public LogFormatter Peek()
        {
            LogFormatter log = null;

            if (stack.Count > 0)
                log = stack[stack.Count - 1];

            return log;
        }

        public void Clear()
        {
            stack.Clear();
        }
    }
}
