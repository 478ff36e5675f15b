using System;

namespace X.CommLib.Threader
{
    public static class StringExtension
    {
        public static bool Same(this string text, string other, bool ignoreCase)
        {
            return string.Equals(text, other, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal);
        }
    }
}
