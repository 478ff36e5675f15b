using System;
using System.Globalization;
using System.Text;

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
            if (value.Length == 0 || value.IndexOfAny(new[] { ' ', '\t', '"' }) >= 0)
                value = "\"" + value.Replace("\"", "\\\"") + "\"";

            if (builder.Length > 0) builder.Append(' ');
            builder.Append('-').Append(key).Append(' ').Append(value);
        }
    }
}
