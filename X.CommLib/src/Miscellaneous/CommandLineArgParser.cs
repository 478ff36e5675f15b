using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace X.CommLib.Miscellaneous
{
    /// <summary>
    /// Builds a command line of "-Key value" pairs; a value that is empty or holds spaces is quoted.
    /// </summary>
    public class CommandLineArgParser
    {
        private readonly StringBuilder builder = new StringBuilder();

        public string ArgString => builder.ToString();

        public void AddArg(string key, object value)
        {
            AddArgs(key, Convert.ToString(value, CultureInfo.InvariantCulture));
        }

        public void AddArgs(string key, string value)
        {
            value = value ?? string.Empty;
            // Quoted as the Windows command line reads it: the backslashes just before a quote, the
            // closing one included, are doubled, so that the value is read back as it was given.
            if (value.Length == 0 || value.IndexOfAny(new[] { ' ', '\t', '"' }) >= 0)
                value = "\"" + Regex.Replace(value, @"(\\+)(?=""|$)", "$1$1").Replace("\"", "\\\"") + "\"";

            if (builder.Length > 0) builder.Append(' ');
            builder.Append('-').Append(key).Append(' ').Append(value);
        }
    }
}
