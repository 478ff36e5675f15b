/*
 * Checks a remote index against the local version and, if an update is due, downloads only the
 * needed files into a fresh temporary directory, unpacks and verifies them there, and returns an
 * UpdateResult for the separate update program. Start wraps UpdateProcess with the IsBusy flag.
 * UpdateProcess loads the index and filters the files with FileFiltrator. It then downloads into a
 * second temporary directory that is always deleted, and unpacks through PackageBuilder. Finally
 * it saves the reduced index and readme and names the data directory in Clean so the update
 * program can remove it. Log and download-progress events from the helpers are re-raised on this
 * instance.
 */
using System;
using System.IO;
using X.CommLib.Logs;
using X.CommLib.Miscellaneous;
using X.CommLib.Threader;

namespace X.CommLib.Ctrl.Updaters
{
    /// <summary>
    /// 自动更新程序 
    /// </summary>
    public class Updater : NormalLogginger, IUpdater
    {
        /// <summary>
        /// 文件下载进度事件
        /// </summary>
        public EventHandler<DownloadProcessEventArgs> OnDownloadProcessEvent;

        #region Utilities

        /// <summary>
        /// 测试升级程序的使用
        /// </summary>
        internal static void TestUpdater(IUpdater updater)
        {
            var indexUrl = @"http://203.0.113.10:280/Download/Test/packageDir/SRPUpdate.xml";
            var target = @"e:\Develop\MyCodes\BeeX\Codes\PublishProcess\Files\1";

            updater.IndexUrl = indexUrl;
            updater.Target = target;
            updater.LocalVersion = null;

            updater.OnLogginEvent += (sender, args) => { };

            var result = updater.Start();

            result.EnableWait();
            // StartUpdateApp throws when the result has no RunApp, which includes the case where
            // no update is needed.
            result.StartUpdateApp();
        }

        #endregion

        /// <summary>
        /// 索引文件地址
        /// </summary>
        public string IndexUrl { get; set; }

        /// <summary>
        /// 更新目标目录
        /// </summary>
        public string Target { get; set; }

        /// <summary>
        /// 本地当前版本
        /// </summary>
        public Version LocalVersion { get; set; }

        /// <summary>
        /// 启动执行
        /// </summary>
        /// <returns>返回升级结果</returns>
        public UpdateResult Start()
        {
            try
            {
                IsBusy = true;
                return UpdateProcess();
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// 当前是否处于忙碌状态
        /// </summary>
        public bool IsBusy { get; private set; }

        private UpdateResult UpdateProcess()
        {
            var baseUrl = IndexUrl;

            // Each run gets its own randomly named directory under the system temp path, holding
            // the saved index, the readme and the unpacked files in 'Files'.
            var tempDir = Path.GetTempPath();
            string dataDir = Path.Combine(tempDir, Path.GetRandomFileName());
            var indexPath = Path.Combine(dataDir, PackageBuilder.DefaultIndex);
            var unpackDir = Path.Combine(dataDir, "Files");

            var target = Target;

            try
            {
                SendBeginUpdateMessage();
                // The same IndexUrl value is later passed to Downloader as the base for fetching
                // files.
                Package remotePackage = LoadRemotePackage(baseUrl);

                var fileFiltrator = new FileFiltrator(remotePackage, LocalVersion);
                // Returns early with NeedUpdate false, and nothing is downloaded.
                if (!fileFiltrator.NeedUpdate)
                {
                    PostLoggingMessage("不需要进行更新");
                    return new UpdateResult();
                }

                // needPackage holds only the items that differ for the target directory; this
                // reduced package is the one that is downloaded and saved as the index.
                var needPackage = fileFiltrator.GetNeedFileItems(target);
                PostLoggingMessage(string.Format("共有{0}个文件需要更新", needPackage.Count));

                DownloadFiles(needPackage, unpackDir, baseUrl);
                // The index is saved after the download so it describes exactly the files now in
                // unpackDir.
                needPackage.SaveConfig(indexPath);

                PostLoggingMessage(string.Format("数据下载完成，存储于：{0}", dataDir));

                // RunApp must be a file inside unpackDir, so the update program itself has to be
                // among the downloaded files. Clean lists dataDir so that the update program can
                // remove everything in it afterwards.
                return new UpdateResult(true)
                {
                    RunApp = BuildRunAppPath(unpackDir, needPackage.RunBeforeUpdate),
                    AfterRunApp = needPackage.RunAfterUpdate,
                    Source = unpackDir,
                    Target = target,
                    ReadmePath = SaveReadme(dataDir, needPackage.Description),
                    WebLink = needPackage.WebLink,

                    Clean = new string[] { dataDir }
                };
            }
            catch (Exception ex)
            {
                // Any failure is logged, the partly filled data directory is removed, and the
                // original exception is rethrown with its stack trace intact.
                PostLoggingMessage(string.Format("更新失败，{0}", ex.Message), ex);
                TryCleanDirctory(dataDir);
                throw;
            }
        }

        /// <summary>
        /// Deletes the directory on a best-effort basis: errors are swallowed and reported only
        /// through the return value, which the caller ignores, so cleanup cannot replace the
        /// original exception.
        /// </summary>
        private bool TryCleanDirctory(string directory)
        {
            try
            {
                if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
                    Directory.Delete(directory, true);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private string SaveReadme(string dataDir, Description description)
        {
            // No readme file is written for an empty description, and ReadmePath is then empty.
            if (description.IsEmpty)
                return String.Empty;

            // The file gets a random name followed by the extension the description supplies.
            var descriptionPath = Path.Combine(dataDir, string.Format("{0}{1}", Path.GetRandomFileName(), description.Extension));
            description.SaveToFile(descriptionPath);
            return descriptionPath;
        }

        /// <summary>
        /// Returns an empty path when there is no program. Otherwise the program must resolve
        /// inside dataDir and exist: for example, 'setup.exe' is accepted and '..\setup.exe' is
        /// rejected. The trailing-separator prefix keeps a sibling such as 'Files2' from passing as
        /// inside 'Files'.
        /// </summary>
        private string BuildRunAppPath(string dataDir, string appName)
        {
            if (string.IsNullOrEmpty(appName))
                return string.Empty;

            var appPath = string.IsNullOrEmpty(dataDir) ? appName : Path.Combine(dataDir, appName);
            if (!string.IsNullOrEmpty(dataDir))
            {
                var basePath = Path.GetFullPath(dataDir);
                var prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
                if (!Path.GetFullPath(appPath).StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    throw new ApplicationException(string.Format("升级程序路径超出目标目录：{0}", appName));
            }
            if (!File.Exists(appPath))
                throw new FileNotFoundException("升级程序不存在", appPath);

            return appPath;
        }

        private void DownloadFiles(Package updatePackage, string dataDir, string baseUrl)
        {
            // Downloads land in a separate random temp directory that the finally block deletes
            // whether unpacking succeeds or not, so only the unpacked, verified files remain in
            // dataDir.
            var tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                PostLoggingMessage("开始下载升级文件");

                var downloader = new Downloader(updatePackage);
                downloader.OnLogginEvent += (sender, args) => PostLoggingMessage(args);
                downloader.OnDownloadProcessEvent += (sender, args) => PostDownloadProcessEvent(args);

                downloader.Download(tempDir, baseUrl);
                // Unpacking verifies each file's size and check code, so a corrupt download throws
                // here.
                Unpackagefiles(tempDir, dataDir, updatePackage.FileItems);
            }
            finally
            {
                if (!string.IsNullOrEmpty(tempDir) && Directory.Exists(tempDir))
                    Directory.Delete(tempDir, true);
            }
        }

        private void Unpackagefiles(string source, string target, FileItem[] fileItems)
        {
            PostLoggingMessage("开始解包文件...");
            PackageBuilder builder = new PackageBuilder();
            builder.OnLogginEvent += (sender, args) => PostLoggingMessage(args);
            builder.UnpackFileItems(source, target, fileItems);
        }

        private Package LoadRemotePackage(string indexPath)
        {
            var package = new Package();
            package.LoadConfig(new Uri(indexPath));

            PostLoggingMessage(string.Format("数据读取完成，远程版本：{0}", package.Version));
            return package;
        }

        private void SendBeginUpdateMessage()
        {
            var info = new[] 
            {
                "准备开始升级",
                string.Format("本地版本：{0}", LocalVersion),
                string.Format("更新文件索引：{0}", IndexUrl),
                string.Format("目标目录：{0}", Target)
            };

            PostLoggingMessage(string.Join(" # ", info));
        }

        /// <summary>
        /// The delegate is copied to a local before the null check, so a handler removed in between
        /// cannot lead to a call on null.
        /// </summary>
        private void PostDownloadProcessEvent(DownloadProcessEventArgs e)
        {
            var handler = OnDownloadProcessEvent;
            if (handler == null)
                return;
            handler(this, e);
        }
    }
}
