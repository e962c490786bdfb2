/*
 * Constants for the user service: its context name, the persistence key for the user id, a
 * placeholder device id and two sets of known id strings.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.User {
    public static class UserServiceConsts {
        public static class Context {
            public const string NAME = "UserService";
        }

        public const string SDK_VERSION = "2.0.4";

        public const string PERSISTENCY__USER_ID_KEY = "userService_UserId";

        #region Known devices
        internal const string MOCK_IDFA_GAID = "Mock_IDFA_GAID";

        /// <summary>
        /// A HashSet gives fast membership checks. Each set holds exactly one entry here.
        /// </summary>
        internal readonly static HashSet<string> BLACKLISTED_DEVICE_ID_MAP = new HashSet<string> {
            { "cd9e459ea708a948d5c2f5a6ca8838cf" },
        };

        internal readonly static HashSet<string> KNOWN_DUPLICATE_USER_ID_MAP = new HashSet<string> {
            { "521214d453fe36d20ac094dec9916bbd" },
        };
        #endregion
    }
}
