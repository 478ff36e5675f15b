using System;
using System.IO;
using X.CommLib.Logs;

namespace X.CommLib.Ctrl.Updaters
{
    public class DownloadProcessEventArgs : EventArgs
    {
        public DownloadProcessEventArgs(int index, int count)
        {
            Index = index;
            Count = count;
        }

        /// <summary>
        /// How many files are done, this one included.
        /// </summary>
        public int Index { get; }

        public int Count { get; }
    }

    /// <summary>
    /// Fetches a package's files, each address taken relative to the index address.
    /// </summary>
    public class Downloader : NormalLogginger
    {
        private readonly Package package;

        public Downloader(Package package)
        {
            this.package = package;
        }

        public EventHandler<DownloadProcessEventArgs> OnDownloadProcessEvent;

        public void Download(string tempDir, string indexUrl)
        {
            var baseUri = new Uri(indexUrl);
            var fileItems = package.FileItems;
            for (var i = 0; i < fileItems.Length; i++)
            {
                var item = fileItems[i];
                // Each segment is escaped, so that a '#', a space or any other letter stays in the name.
                var relative = string.Join("/", Array.ConvertAll(item.Uri.Split('/', '\\'), Uri.EscapeDataString));
                var address = new Uri(baseUri, relative).AbsoluteUri;
                var filePath = Path.Combine(tempDir, item.Uri);
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));

                PostLoggingMessage($"下载文件：{address}");
                using (var client = new WebDownloadClient())
                {
                    client.Download(address, filePath);
                }

                OnDownloadProcessEvent?.Invoke(this, new DownloadProcessEventArgs(i + 1, fileItems.Length));
            }
        }
    }
}
