/*
 * Runs PinRankSearcher against a local SearchServer that serves pins.json, and checks how it
 * matches domains, numbers ranks across pages, stops on request and carries on past a failing
 * keyword. Each test starts its own server on its own port and points the searcher at it through
 * the PINTEREST_URL environment variable; Dispose closes the server and clears the variable.
 * Search builds a searcher with fixed domains and two workers, runs it to the end and returns the
 * items gathered from its events, while log messages collect in the shared logs list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PinterestRankTool;
using PinterestStandIn;
using X.CommLib;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The searcher's rules, against the search stand-in and its pins.json.
    /// </summary>
    public class PinRankSearcherTests : IDisposable
    {
        private readonly int port = Ui.FreePort();

        private readonly SearchServer server;

        private readonly List<string> logs = new List<string>();

        public PinRankSearcherTests()
        {
            server = new SearchServer(port, Path.Combine(AppPathBase.RunPath, "pins.json"));
            server.Start();
            Environment.SetEnvironmentVariable("PINTEREST_URL", $"http://127.0.0.1:{port}/");
        }

        public void Dispose()
        {
            server.Dispose();
            // Environment variables are process-wide, so this one is cleared for the tests that
            // follow.
            Environment.SetEnvironmentVariable("PINTEREST_URL", null);
        }

        private List<PinRankItem> Search(int pages, Func<bool> needStop, params string[] keywords)
        {
            var items = new List<PinRankItem>();
            // Example.com is typed with a capital E to check that matching ignores case while
            // items keep the domain as it was typed.
            var searcher = new PinRankSearcher
            {
                Domain = "Example.com",
                OtherDomains = new[] { "www.other.net" },
                SearchPage = pages,
                TaskNumber = 2,
                Useragent = "test-agent",
                Keywords = keywords,
                NeedStopCallBackFunc = needStop
            };
            // Events can come from either worker, hence the locks. A log that carries an error
            // gets " !" appended so tests can pick out failures.
            searcher.OnLogginEvent += (sender, e) => { lock (logs) logs.Add(e.Message + (e.Error == null ? "" : " !")); };
            searcher.OnPinRankItemSearchEvent += (sender, e) => { lock (items) items.AddRange(e.Items); };
            // Run returns only once searching is over, so the list is complete when it is
            // returned.
            searcher.Run();
            return items;
        }

        [Fact]
        public void DomainsAndSubdomainsMatchAsTypedAndOthersDoNot()
        {
            // Sorting by Index removes any effect of worker timing on the order.
            var items = Search(1, null, "travel").OrderBy(item => item.Index).ToList();

            // travel's links start two places into the stand-in's cycle of links.
            Assert.Equal(new[] { 2, 5, 6, 7, 8 }, items.Select(item => item.Index));
            Assert.Equal(new[] { "Example.com", "Example.com", "www.other.net", "Example.com", "www.other.net" }, items.Select(item => item.Domain));
            Assert.Equal(new[] { true, true, false, true, false }, items.Select(item => item.IdMainDomain));
            Assert.Equal("https://blog.example.com/post", items[0].Url);
            // Pin links are built from PINTEREST_URL and the pin id.
            Assert.Equal($"http://127.0.0.1:{port}/pin/1039/", items[0].PinUrl);
            Assert.Equal("https://WWW.Example.com/b", items[1].Url);
            Assert.All(items, item => Assert.Equal("travel", item.Keyword));
        }

        [Fact]
        public void RanksRunOnAcrossPagesUpToTheSearchPage()
        {
            // Three pages of garden give 14 matches in all.
            Assert.Equal(14, Search(3, null, "garden").Count);
            // Ranks continue across pages: the second page's hits are numbered between 11 and 20
            // instead of starting again at 1.
            Assert.Equal(new[] { 12, 15, 16, 17, 18, 20 }, Search(2, null, "garden").Select(item => item.Index).Where(index => index > 10).OrderBy(index => index));
            // Both searches share logs, with one message per page requested for garden: three from
            // the first run and two from the second, so five minus two is three.
            Assert.Equal(3, logs.Count(log => log.StartsWith("关键词“garden”第")) - 2);
        }

        [Fact]
        public void StopEndsTheSearchBeforeTheNextRequest()
        {
            // Stop is requested as soon as the first log arrives.
            var items = Search(3, () => logs.Count > 0, "garden", "recipe");

            // Each worker may have sent its first request; no second page is asked for.
            Assert.InRange(logs.Count, 1, 2);
            // Only first-page ranks, 1 to 10, may appear.
            Assert.All(items, item => Assert.True(item.Index <= 10));
        }

        [Fact]
        public void AFailingKeywordIsLoggedAndTheOthersGoOn()
        {
            // The stand-in answers 400 to a request without a query.
            var items = Search(1, null, "", "recipe");

            // The empty keyword's failure is logged with its error attached.
            Assert.Contains(logs, log => log.StartsWith("关键词“”搜索失败") && log.EndsWith(" !"));
            // The next keyword is still searched.
            Assert.Contains(items, item => item.Keyword == "recipe");
        }
    }
}
