/*
 * Distinct bit flags, combinable with |, for the adapter's context-config helpers.
 */
namespace BrataRen.Framework.Services.Analytics {
    public static class ConfigOptions {
        public static readonly int None = 0;
        public static readonly int Required = 1<<0;
        public static readonly int Nullable = 1<<1;
    }
}
