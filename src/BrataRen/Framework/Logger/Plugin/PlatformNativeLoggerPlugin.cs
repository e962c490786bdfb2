/*
 * Sends enabled log entries to a platform-specific plugin that the factory picks once, when this
 * object is constructed.
 */
namespace BrataRen.Framework.Logger.Plugin {
    public class PlatformNativeLoggerPlugin : IPlugin {
        private IPlugin platformBackend;

        public PlatformNativeLoggerPlugin() {
            platformBackend = PlatformNativeLoggerFactory.Create();
        }

        public void Write(LogFormatter i_logFormatter) {
            // Disabled entries are dropped here and never reach the backend.
            if (!i_logFormatter.isEnabled) return;

            platformBackend.Write( i_logFormatter );
        }
    }
}
