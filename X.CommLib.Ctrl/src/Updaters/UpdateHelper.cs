/*
 * Runs an update check for the running application. It fills in the target directory and local
 * version from the running executable when they are not given, then passes them to either a
 * headless Updater or an UpdateForm through the shared IUpdater interface. It forwards their log
 * messages and returns a result already marked to wait for the current process to exit. IsBusy is
 * true only while one of the public Update calls runs, and the finally blocks clear it even when
 * the updater throws.
 */
using System;
using System.IO;
using System.Windows.Forms;
using X.CommLib.Ctrl.Updaters.UI;
using X.CommLib.Logs;
using X.CommLib.Miscellaneous;
using X.CommLib.Threader;

namespace X.CommLib.Ctrl.Updaters
{
    /// <summary>
    /// 更新协助工具 
    /// </summary>
    public class UpdateHelper : NormalLogginger
    {
        /// <summary>
        /// 当前是否正在执行
        /// </summary>
        public bool IsBusy { get; private set; }

        /// <summary>
        /// 获取当前目录
        /// </summary>
        /// <returns>返回应用程序当前所在目录</returns>
        public string GetCurrentDirectory()
        {
            // The directory of Application.ExecutablePath, used as the default update target.
            return Path.GetDirectoryName(GetCurrentAppPath());
        }

        /// <summary>
        /// 获取当前应用程序路径
        /// </summary>
        /// <returns>返回应用程序当前路径</returns>
        public string GetCurrentAppPath()
        {
            return Application.ExecutablePath;
        }

        /// <summary>
        /// 获取当前版本
        /// </summary>
        public Version GetCurrentVersion()
        {
            // Read from the executable's file through ProductAppInfo and used when the caller
            // passes no version.
            return GetFileVersion(GetCurrentAppPath());
        }

        /// <summary>
        /// 获取文件版本
        /// </summary>
        /// <param name="appPath">应用程序文件路径</param>
        /// <returns>返回应用程序的版本</returns>
        public static Version GetFileVersion(string appPath)
        {
            return ProductAppInfo.GetFileVersion(appPath);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <remarks>
        /// 注意下载操作将在 UpdateResult.StartUpdateApp() 方法（开启升级程序）中完成
        /// </remarks>
        /// <param name="indexUrl">升级索引文件地址</param>
        /// <param name="target">要升级的应用程序所在的目录</param>
        /// <param name="localVersion">应用程序当前所在版本</param>
        /// <returns>返回升级结果</returns>
        public UpdateResult Update(string indexUrl, string target = null, Version localVersion = null)
        {
            try
            {
                IsBusy = true;

                IUpdater updater = new Updater();
                return Update(updater, indexUrl, target, localVersion);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// 用户界面方式更新
        /// </summary>
        /// <remarks>
        /// 注意下载操作将在 UpdateResult.StartUpdateApp() 方法（开启升级程序）中完成
        /// </remarks>
        /// <param name="indexUrl">升级索引文件地址</param>
        /// <param name="target">要升级的应用程序所在的目录</param>
        /// <param name="localVersion">应用程序当前所在版本</param>
        /// <returns>返回升级结果</returns>
        public UpdateResult UpdateWithUi(string indexUrl, string target = null, Version localVersion = null)
        {
            try
            {
                IsBusy = true;

                IUpdater updater = new UpdateForm();
                return Update(updater, indexUrl, target, localVersion);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// A null or empty target and a null version both fall back to the running application, so
        /// passing nothing updates the current program in place.
        /// </summary>
        private UpdateResult Update(IUpdater updater, string indexUrl, string target, Version localVersion)
        {
            if (string.IsNullOrEmpty(target))
                target = GetCurrentDirectory();

            if (localVersion == null)
                localVersion = GetCurrentVersion();

            updater.IndexUrl = indexUrl;
            updater.Target = target;
            updater.LocalVersion = localVersion;

            // Each call creates its own updater instance, so this handler is attached once per
            // updater and handlers do not pile up across calls.
            updater.OnLogginEvent += (sender, args) => PostLoggingMessage(args);
            var result = updater.Start();

            // EnableWait with its defaults makes the update program wait up to 15 seconds for this
            // process, identified by its current id, to exit.
            result.EnableWait();

            return result;
        }
    }
}
