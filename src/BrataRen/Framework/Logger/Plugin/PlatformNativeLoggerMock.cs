using UnityEngine;

namespace BrataRen.Framework.Logger.Plugin
{
    /// <summary>
    /// Platform backend for runs without a native log: writes the formatted entry to the engine's
    /// console, warnings as warnings and critical or fatal entries as errors.
    /// </summary>
    public class PlatformNativeLoggerMock : IPlugin
    {
        public void Write(LogFormatter i_logFormatter)
        {
            switch (i_logFormatter.logLevel)
            {
                case LogLevel.Warning:
                    UnityEngine.Debug.LogWarning(i_logFormatter.BuildMessage());
                    break;
                case LogLevel.Critical:
                case LogLevel.Fatal:
                    UnityEngine.Debug.LogError(i_logFormatter.BuildMessage());
                    break;
                default:
                    UnityEngine.Debug.Log(i_logFormatter.BuildMessage());
                    break;
            }
        }
    }
}
