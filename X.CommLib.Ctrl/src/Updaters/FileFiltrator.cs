using System;
using System.IO;
using System.Linq;

namespace X.CommLib.Ctrl.Updaters
{
    /// <summary>
    /// Chooses what a remote package brings to a local installation.
    /// </summary>
    public class FileFiltrator
    {
        private readonly Package remotePackage;

        private readonly Version localVersion;

        public FileFiltrator(Package remotePackage, Version localVersion)
        {
            this.remotePackage = remotePackage;
            this.localVersion = localVersion;
        }

        /// <summary>
        /// An unknown local version, or one older than the remote, needs the update.
        /// </summary>
        public bool NeedUpdate => localVersion == null || remotePackage.Version > localVersion;

        /// <summary>
        /// A package of the files that are missing in the target folder or differ there, with the
        /// program run before the update, which runs from the downloaded files.
        /// </summary>
        public Package GetNeedFileItems(string target)
        {
            var package = new Package(remotePackage);
            package.AddFileItems(remotePackage.FileItems
                .Where(item => item.Name == remotePackage.RunBeforeUpdate || IsDifferent(item, Path.Combine(target, item.Name)))
                .ToArray());
            return package;
        }

        private static bool IsDifferent(FileItem item, string path)
        {
            if (!File.Exists(path) || FileItem.GetFileSize(path) != item.Size)
                return true;

            return !item.CheckCode.IsEmpty && item.CheckCode.CompareTo(FileItem.GetFileCheckCode(path, item.CheckCode.Type)) != 0;
        }
    }
}
