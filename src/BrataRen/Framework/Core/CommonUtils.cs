/*
 * Turns strings into enum values and enum values back into strings.
 */
using System;
using UnityEngine;

namespace BrataRen.Framework.Core {
    public static class CommonUtils {
        public static T ParseEnum<T>(string i_strValue) {
            // Matching ignores case, so "debug" parses as Debug. A name not in the enum makes
            // Enum.Parse throw.
            return (T)System.Enum.Parse(typeof(T), i_strValue, true);
        }

        public static string EnumToString(Enum i_enum, bool i_toLower = false) {
            if (i_enum == null) return null;
            return i_toLower ? i_enum.ToString().ToLower() : i_enum.ToString();
        }
    }
}
