using System.Collections.Generic;

namespace BrataRen.Framework.Core
{
    /// <summary>
    /// Messages of the framework's error codes. A message may hold {0}-style placeholders that
    /// GGExceptionHelper fills from the exception's arguments.
    /// </summary>
    public static class GGCoreErrors
    {
        public static readonly Dictionary<int, string> ERROR_MESSAGE_MAP = new Dictionary<int, string>
        {
            { 10002, "Service is not registered in the ServiceLocator: {0}" },
            { 10003, "Service dependency could not be resolved: {0}" },
        };
    }
}
