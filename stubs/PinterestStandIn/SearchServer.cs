// Stand-in for Pinterest's search: answers PinRankSearcher's search request from pins.json, on
// 127.0.0.1, for the program and its tests.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace PinterestStandIn
{
    public class SearchServer : IDisposable
    {
        private const int PageSize = 10;

        private readonly HttpListener listener = new HttpListener();

        private readonly JArray pins;

        public SearchServer(int port, string pinsPath)
        {
            pins = JArray.Parse(File.ReadAllText(pinsPath));
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public static void Main(string[] args)
        {
            var pinsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pins.json");
            using (var server = new SearchServer(int.Parse(args[0]), pinsPath))
            {
                server.Start();
                Console.WriteLine($"Listening on http://127.0.0.1:{args[0]}/");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        // The listener was closed.
                        return;
                    }

                    Answer(context);
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            int status;
            var body = string.Empty;

            if (request.Url.AbsolutePath != "/resource/BaseSearchResource/get/")
            {
                status = 404;
            }
            else
            {
                var options = string.IsNullOrEmpty(request.QueryString["data"]) ? null : JObject.Parse(request.QueryString["data"])["options"];
                var query = (string)options?["query"];
                if (string.IsNullOrEmpty(query))
                {
                    status = 400;
                }
                else
                {
                    status = 200;
                    body = Search(query, (string)options["bookmarks"]?.FirstOrDefault()).ToString();
                }
            }

            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {status} {request.Url.PathAndQuery} [{request.UserAgent}]");

            var bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The page of pins whose description holds the query, from the offset that the bookmark
        /// names; the bookmark of the last page is empty.
        /// </summary>
        private JObject Search(string query, string bookmark)
        {
            var found = pins.Where(pin => ((string)pin["description"]).IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            var offset = string.IsNullOrEmpty(bookmark) ? 0 : int.Parse(bookmark);
            var page = found.Skip(offset).Take(PageSize).Select(pin => new JObject { ["id"] = pin["id"], ["link"] = pin["link"] });
            var next = offset + PageSize < found.Count ? (offset + PageSize).ToString() : null;

            return new JObject
            {
                ["resource_response"] = new JObject
                {
                    ["data"] = new JObject { ["results"] = new JArray(page) },
                    ["bookmark"] = next
                }
            };
        }
    }
}
