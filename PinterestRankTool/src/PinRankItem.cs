using System;
using System.Text;

namespace PinterestRankTool
{
    /// <summary>
    /// A pin whose outbound link leads to one of the searched domains, with its rank for a keyword.
    /// </summary>
    public class PinRankItem
    {
        /// <summary>
        /// The domain setting that matched, as the user typed it.
        /// </summary>
        public string Domain { get; set; }

        public string Keyword { get; set; }

        /// <summary>
        /// The pin's place, from 1, among all results of the keyword.
        /// </summary>
        public int Index { get; set; }

        public string Url { get; set; }

        public string PinUrl { get; set; }

        /// <summary>
        /// The match was on the main domain field rather than on an other domain.
        /// </summary>
        public bool IdMainDomain { get; set; }

        /// <summary>
        /// One line for each of the list's columns.
        /// </summary>
        public string GetDetailInfo()
        {
            var builder = new StringBuilder();
            builder.AppendLine($"Domain: {Domain}");
            builder.AppendLine($"Keyword: {Keyword}");
            builder.AppendLine($"Rank: {Index}");
            builder.AppendLine($"Out URL: {Url}");
            builder.Append($"Pin URL: {PinUrl}");
            return builder.ToString();
        }
    }

    public class PinRankItemEventArgs : EventArgs
    {
        public PinRankItemEventArgs(PinRankItem[] items)
        {
            Items = items;
        }

        public PinRankItem[] Items { get; }
    }
}
