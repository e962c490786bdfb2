/*
 * Create returns a new PlatformNativeLoggerMock as the IPlugin on every call, with no platform
 * check.
 */
using UnityEngine;


using BrataRen.Framework.Logger.Plugin;
using BrataRen.Framework.Logger;

namespace BrataRen.Framework.Logger.Plugin
{
    public static class PlatformNativeLoggerFactory
    {
        public static IPlugin Create ()
        {
            IPlugin loggerPlugin = null;

            loggerPlugin = new PlatformNativeLoggerMock();

            return loggerPlugin;
        }
    }

}
