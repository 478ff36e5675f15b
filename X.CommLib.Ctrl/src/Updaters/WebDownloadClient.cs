/*
 * Turns WebClient's asynchronous file download into a blocking call. It starts DownloadFileAsync
 * and polls IsBusy every 300 ms until the transfer ends. It then waits up to 5 more seconds for
 * the completion event before reading its error and cancellation state.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Threading;

namespace X.CommLib.Ctrl.Updaters
{
    /// <summary>
    /// web下载客户端
    /// </summary>
    public class WebDownloadClient : WebClient
    {
        /// <summary>
        /// 下载执行
        /// </summary>
        /// <param name="address">下载地址</param>
        /// <param name="fileName">下载后文件存储位置</param>
        /// <returns>是否下载成功</returns>
        public bool Download(string address, string fileName)
        {
            if (IsBusy)
                throw new NotSupportedException("当前正在进行下载，无法再次进行下载");

            AsyncCompletedEventArgs completedEventArgs = null;

            // The handler captures the completion arguments and is removed after waiting, so
            // repeated calls on one client do not stack handlers.
            AsyncCompletedEventHandler handler = (sender, args) => completedEventArgs = args;
            DownloadFileCompleted += handler;

            DownloadFileAsync(new Uri(address), fileName);

            while (IsBusy)
            {
                Thread.Sleep(TimeSpan.FromMilliseconds(300d));
            }

            // The completion event gets up to 5 seconds to be recorded after IsBusy clears; if it
            // never arrives, the call throws.
            DateTime dt = DateTime.Now;

            while (completedEventArgs == null && DateTime.Now - dt < TimeSpan.FromSeconds(5d))
                Thread.Sleep(TimeSpan.FromMilliseconds(300d));
            DownloadFileCompleted -= handler;

            if (completedEventArgs == null)
                throw new ApplicationException("无法获取下载完成状态");

            var error = completedEventArgs.Error;
            // A download error is rethrown as is; otherwise the result is false only when the
            // download was cancelled.
            if (error != null)
                throw error;

            return !completedEventArgs.Cancelled;
        }
    }
}
