/*
 * Sends formatted log entries to Android's native android.util.Log through Unity's Java bridge,
 * mapping each LogLevel to the matching static Log method. The constructor takes the Java class
 * handle that Write uses for every call, and the finalizer releases it. For each entry, Write
 * turns off the formatter's manual category formatting, calls Log with the category name as the
 * tag, and then restores the flag. The message therefore carries no category prefix, because the
 * tag already shows it.
 */
using UnityEngine;

namespace BrataRen.Framework.Logger.Plugin
{
    public class PlatformNativeLoggerAndroid : IPlugin
    {
        /// <summary>
        /// The Java class handle for android.util.Log, shared by every Write call; the class has no
        /// Dispose method of its own, so it is released only in the finalizer.
        /// </summary>
        private readonly AndroidJavaClass pluginClass;

        public PlatformNativeLoggerAndroid()
        {
            pluginClass = new AndroidJavaClass("android.util.Log");
        }

        /// <summary>
        /// Runs only when the garbage collector finalizes this object, so the Java reference stays
        /// alive until then.
        /// </summary>
        ~PlatformNativeLoggerAndroid()
        {
            pluginClass.Dispose();
        }

        /// <summary>
        /// Writes the logs into native android logs
        /// </summary>
        /// <param name="i_logFormatter"></param>
        public void Write(LogFormatter i_logFormatter)
        {
            //Disabling format category manually since that's the responsibility of the native static library ( Log.d(category, message) )
            bool original = i_logFormatter.configuration.formatCategoryManually;
            // Must be cleared before BuildMessage runs; otherwise the message text would repeat
            // the category that is already passed as the tag.
            i_logFormatter.configuration.formatCategoryManually = false;

            // The level picks the Android method: Verbose goes to v, Info to i, Warning to w,
            // Critical to e and Fatal to wtf. Debug, Custom and any other value go to d.
            switch (i_logFormatter.logLevel)
            {
                case LogLevel.Verbose:
                    // The Java Log methods return an int, so CallStatic must be typed int to match
                    // their signature, even though the result is ignored.
                    pluginClass.CallStatic<int>("v", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    break;
                case LogLevel.Info:
                    pluginClass.CallStatic<int>("i", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    break;
                case LogLevel.Debug:
                    pluginClass.CallStatic<int>("d", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    break;
                case LogLevel.Custom:
                    pluginClass.CallStatic<int>("d", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    break;
                case LogLevel.Warning:
                    pluginClass.CallStatic<int>("w", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    break;
                case LogLevel.Critical:
                    pluginClass.CallStatic<int>("e", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    break;
                case LogLevel.Fatal:
                    pluginClass.CallStatic<int>("wtf", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    break;
                default:
                    pluginClass.CallStatic<int>("d", i_logFormatter.category.GetName(), i_logFormatter.BuildMessage());
                    break;
            }

            //Restoring the state of the category
            i_logFormatter.configuration.formatCategoryManually = original;
        }
    }
}
