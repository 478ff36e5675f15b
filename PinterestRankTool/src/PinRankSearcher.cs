using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using X.CommLib.Logs;

namespace PinterestRankTool
{
    /// <summary>
    /// Searches Pinterest for each keyword and reports the pins whose outbound link leads to the
    /// domain or one of the other domains, with their rank among the keyword's results.
    /// </summary>
    public class PinRankSearcher : NormalLogginger
    {
        public EventHandler<PinRankItemEventArgs> OnPinRankItemSearchEvent;

        /// <summary>
        /// Raised after each keyword with the percent of keywords done.
        /// </summary>
        public EventHandler<ProgressChangedEventArgs> OnProgressChanged;

        public string Domain { get; set; }

        public int SearchPage { get; set; }

        public int TaskNumber { get; set; }

        public string Useragent { get; set; }

        public string[] Keywords { get; set; }

        public string[] OtherDomains { get; set; }

        public Func<bool> NeedStopCallBackFunc { get; set; }

        /// <summary>
        /// The address searched: PINTEREST_URL when it is set.
        /// </summary>
        private static string BaseUrl
        {
            get
            {
                var url = Environment.GetEnvironmentVariable("PINTEREST_URL");
                return (string.IsNullOrEmpty(url) ? "https://www.pinterest.com" : url).TrimEnd('/');
            }
        }

        /// <summary>
        /// Spreads the keywords over TaskNumber workers and returns when all are done or stopped.
        /// </summary>
        public void Run()
        {
            var keywords = new ConcurrentQueue<string>(Keywords);
            var total = Keywords.Length;
            var done = 0;

            var workers = Enumerable.Range(0, Math.Max(1, Math.Min(TaskNumber, total))).Select(number => new Thread(() =>
            {
                string keyword;
                while (!NeedStop() && keywords.TryDequeue(out keyword))
                {
                    try
                    {
                        SearchKeyword(keyword);
                    }
                    catch (Exception ex)
                    {
                        PostLoggingMessage($"关键词“{keyword}”搜索失败：{ex.Message}", ex);
                    }

                    var percent = Interlocked.Increment(ref done) * 100 / total;
                    OnProgressChanged?.Invoke(this, new ProgressChangedEventArgs(percent, keyword));
                }
            }) { IsBackground = true }).ToList();

            workers.ForEach(worker => worker.Start());
            workers.ForEach(worker => worker.Join());
        }

        private bool NeedStop()
        {
            return NeedStopCallBackFunc != null && NeedStopCallBackFunc();
        }

        private void SearchKeyword(string keyword)
        {
            var baseUrl = BaseUrl;
            string bookmark = null;
            var rank = 0;

            for (var page = 1; page <= SearchPage && !NeedStop(); page++)
            {
                var response = JObject.Parse(RequestPage(baseUrl, keyword, bookmark))["resource_response"];
                var results = response["data"]?["results"] as JArray ?? new JArray();

                var items = new List<PinRankItem>();
                foreach (var result in results)
                {
                    rank++;
                    var item = CreateMatchedItem((string)result["link"]);
                    if (item == null) continue;

                    item.Keyword = keyword;
                    item.Index = rank;
                    item.PinUrl = $"{baseUrl}/pin/{(string)result["id"]}/";
                    items.Add(item);
                }

                PostLoggingMessage($"关键词“{keyword}”第{page}页：{results.Count}个结果，{items.Count}个排名。");
                if (items.Count > 0)
                    OnPinRankItemSearchEvent?.Invoke(this, new PinRankItemEventArgs(items.ToArray()));

                bookmark = (string)response["bookmark"];
                if (string.IsNullOrEmpty(bookmark) || results.Count == 0) break;
            }
        }

        private string RequestPage(string baseUrl, string keyword, string bookmark)
        {
            var options = new JObject { ["query"] = keyword, ["scope"] = "pins" };
            if (!string.IsNullOrEmpty(bookmark)) options["bookmarks"] = new JArray(bookmark);
            var data = new JObject { ["options"] = options }.ToString(Formatting.None);

            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.UserAgent] = Useragent;
                return client.DownloadString($"{baseUrl}/resource/BaseSearchResource/get/?data={Uri.EscapeDataString(data)}");
            }
        }

        /// <summary>
        /// An item for a link whose host is the domain, an other domain, or a subdomain of one; the
        /// main domain is tried first. Null for any other link.
        /// </summary>
        private PinRankItem CreateMatchedItem(string link)
        {
            Uri uri;
            if (!Uri.TryCreate(link, UriKind.Absolute, out uri)) return null;

            var host = TrimWww(uri.Host.ToLowerInvariant());
            var domains = new[] { Domain }.Concat(OtherDomains ?? new string[0]).ToArray();
            for (var i = 0; i < domains.Length; i++)
            {
                var domain = TrimWww((domains[i] ?? string.Empty).Trim().ToLowerInvariant());
                if (domain.Length > 0 && (host == domain || host.EndsWith("." + domain)))
                    return new PinRankItem { Domain = domains[i], Url = link, IdMainDomain = i == 0 };
            }

            return null;
        }

        private static string TrimWww(string host)
        {
            return host.StartsWith("www.") ? host.Substring(4) : host;
        }
    }
}
