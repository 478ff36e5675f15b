/*
 * Builds an update package from a source directory and later unpacks and verifies its files.
 * BuildPackage scans the source tree recursively into FileItem records and gives each an MD5 check
 * code. It then zips every file into the target directory, rewrites each item's Uri to the zip
 * name and wraps the items in a Package; the four-argument overload also saves that package as an
 * index. Unpacking goes the other way: for each item it reads the archive named by Uri, extracts
 * it under the unpack directory, then checks the result against the recorded size and check code.
 * The Size, CheckCode, Compression and Uri values set while building are exactly what unpacking
 * relies on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;
using X.CommLib.Logs;
using System.Text;

namespace X.CommLib.Ctrl.Updaters
{
    /// <summary>
    /// 升级包构建器 
    /// </summary>
    public class PackageBuilder : NormalLogginger
    {
        /// <summary>
        /// 索引文件默认名称
        /// </summary>
        public const string DefaultIndex = "SRPUpdate.xml";

        /// <summary>
        /// 构建升级包
        /// </summary>
        /// <param name="indexPath">升级索引存放路径</param>
        /// <param name="source">升级包源位置</param>
        /// <param name="target">升级包生成目标位置</param>
        /// <param name="packageInfo">信息</param>
        /// <returns>生成的升级包</returns>
        public Package BuildPackage(string indexPath, string source, string target, PackageInfo packageInfo)
        {
            // All files are scanned, hashed and packed first, so the index is written only after
            // every file has been copied; an exception during building means this call writes no
            // index at indexPath.
            var package = BuildPackage(source, target, packageInfo);
            package.SaveConfig(indexPath);

            return package;
        }

        /// <summary>
        /// 构建升级包
        /// </summary>
        /// <param name="source">升级包源位置</param>
        /// <param name="target">升级包生成目标位置</param>
        /// <param name="packageInfo">信息</param>
        /// <returns>生成的升级包</returns>
        public Package BuildPackage(string source, string target, PackageInfo packageInfo)
        {
            // A missing source directory is rejected before any scanning. The target only needs to
            // be non-empty, because CreateDirectory creates missing directories on demand while
            // copying.
            if (string.IsNullOrEmpty(source) || !Directory.Exists(source))
                throw new FileNotFoundException("升级包源目录不存在", source);

            if (string.IsNullOrEmpty(target))
                throw new FileNotFoundException("升级包目录未定义");

            // Each run-before and run-after program name, when set, must exist as a file relative
            // to source; empty names are skipped.
            VerifyRunApp(source, packageInfo.RunAfterUpdate);
            VerifyRunApp(source, packageInfo.RunBeforeUpdate);

            // The order matters: check codes are computed from the uncompressed source files
            // before CopyFiles replaces each item's Uri with its archive name, so the package
            // records the hash of the plain file and the location of its zip.
            var fileItems = ScanFiles(source, string.Empty);
            CreateCheckCodes(source, fileItems, CheckCode.CheckCodeType.Md5);
            CopyFiles(source, target, fileItems, FileItem.CompressFormat.Zip);

            // The Package is created from packageInfo and receives the fully populated items; this
            // overload writes nothing to disk except the zipped copies.
            var package = new Package(packageInfo);
            package.AddFileItems(fileItems);
            return package;
        }

        /// <summary>
        /// Turns a scanned file into an item whose Uri is its path relative to the scan root. For
        /// example, file 'C:\src\bin\a.dll' with relativePath 'bin' gives Uri 'bin\a.dll'; at the
        /// root relativePath is empty and the Uri is just 'a.dll'.
        /// </summary>
        private FileItem CreateFileItem(string file, string relativePath)
        {
            var name = Path.GetFileName(file);
            if (string.IsNullOrEmpty(name))
                throw new FileNotFoundException("升级文件不存在", file);

            var uri = string.IsNullOrEmpty(relativePath) ? name : Path.Combine(relativePath, name);

            // The size stored here is later compared with the extracted file in VerifyFileSize.
            var item = new FileItem(uri) { Size = FileItem.GetFileSize(file) };
            return item;
        }

        /// <summary>
        /// Does nothing for a null or empty name, so optional run programs need not be present.
        /// </summary>
        private void VerifyRunApp(string source, string runApp)
        {
            if (string.IsNullOrEmpty(runApp))
                return;

            var path = Path.Combine(source, runApp);
            if (!File.Exists(path))
                throw new FileNotFoundException("安装运行文件不存在", path);
        }

        /// <summary>
        /// 对升级文件进行解包
        /// </summary>
        /// <param name="packageDir">升级包目录</param>
        /// <param name="unpackageDir">解包后文件目录</param>
        /// <param name="fileItems">待解包的文件</param>
        public void UnpackFileItems(string packageDir, string unpackageDir, FileItem[] fileItems)
        {
            // Items are processed in array order, and the first failure stops the loop, leaving
            // earlier files already extracted in unpackageDir.
            Array.ForEach(fileItems, fileItem => UnpackFile(packageDir, unpackageDir, fileItem));
        }

        private void UnpackFile(string packageDir, string unpackageDir, FileItem fileItem)
        {
            // The archive is located by Uri, which building set to the zip name, while the
            // extraction target is built from Name and confined to unpackageDir.
            var sourcePath = Path.Combine(packageDir, fileItem.Uri);
            var targetPath = CombineWithinDirectory(unpackageDir, fileItem.Name);

            // UnpackFile returns targetPath unchanged, so the size and check-code checks run on
            // the extracted file itself.
            var filePath = UnpackFile(sourcePath, targetPath, fileItem.Compression);

            VerifyFileSize(filePath, fileItem.Size);
            VerifyFileCheckCode(filePath, fileItem.CheckCode);
        }

        /// <summary>
        /// Combines baseDir with a relative path and throws unless the full result lies inside
        /// baseDir; a null or empty baseDir is treated as the current directory, and case is
        /// ignored. The separator is appended to the prefix so that base 'C:\out' does not accept
        /// 'C:\output\a.dll', and '..\a.dll' resolves to 'C:\a.dll' and is rejected.
        /// </summary>
        private static string CombineWithinDirectory(string baseDir, string relativePath)
        {
            var combined = Path.Combine(baseDir ?? string.Empty, relativePath);
            var basePath = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir);
            var prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(combined);
            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                throw new ApplicationException(string.Format("文件路径超出目标目录：{0}", relativePath));
            // Returns the combined path rather than the full path, so a relative baseDir stays
            // relative.
            return combined;
        }

        /// <summary>
        /// An empty check code skips verification. Otherwise the file is hashed with the same
        /// algorithm type as the stored code, and any non-zero CompareTo result fails.
        /// </summary>
        private void VerifyFileCheckCode(string targetPath, CheckCode checkCode)
        {
            if (checkCode.IsEmpty)
                return;

            var newCode = FileItem.GetFileCheckCode(targetPath, checkCode.Type);
            var result = checkCode.CompareTo(newCode);
            if (result != 0)
                throw new ApplicationException("文件验证码校验失败");
        }

        private void VerifyFileSize(string targetPath, long size)
        {
            // A recorded size of zero disables the size check, so empty files are never
            // size-verified.
            if (size == 0)
                return;

            FileInfo info = new FileInfo(targetPath);
            if (info.Length != size)
                throw new ApplicationException("文件大小校验失败");
        }

        /// <summary>
        /// Dispatches on the compression recorded in the item: None copies the file over any
        /// existing target, Zip extracts one entry, and any other value throws.
        /// </summary>
        private string UnpackFile(string sourcePath, string targetPath, FileItem.CompressFormat compression)
        {
            switch (compression)
            {
                case FileItem.CompressFormat.None:
                    File.Copy(sourcePath, targetPath, true);
                    break;
                case FileItem.CompressFormat.Zip:
                    CopyUnzipFile(sourcePath, targetPath);
                    break;
                default: throw new NotSupportedException(string.Format("不支持的压缩格式：{0}", compression));
            }
            return targetPath;
        }

        /// <summary>
        /// Extracts only the entry whose name equals the target file name, into the target's
        /// directory, overwriting existing files. The archive is opened with Encoding.Default,
        /// matching the encoding CopyZipFile uses when it writes.
        /// </summary>
        private void CopyUnzipFile(string sourcePath, string targetPath)
        {
            string sourceName = Path.GetFileName(targetPath);
            string targetDir = Path.GetDirectoryName(targetPath);
            using (var zipFile = new ZipFile(sourcePath, Encoding.Default))
            {
                // Entries are looked up by name; a missing entry throws rather than silently
                // producing no file.
                var zipEntry = zipFile[sourceName];
                if (zipEntry == null)
                    throw new ApplicationException(string.Format("在{0}中未找到打包文件{1}", sourcePath, sourceName));
                zipEntry.Extract(targetDir, ExtractExistingFileAction.OverwriteSilently);
            }
        }

        private void CopyFiles(string source, string target, FileItem[] fileItems, FileItem.CompressFormat compress)
        {
            Array.ForEach(fileItems, fileItem => CopyFile(source, target, fileItem, compress));
        }

        private void CopyFile(string source, string target, FileItem fileItem, FileItem.CompressFormat compress)
        {
            // The compression is stored on the item before copying so that UnpackFile later takes
            // the matching branch.
            fileItem.Compression = compress;

            switch (compress)
            {
                case FileItem.CompressFormat.None:
                    fileItem.Uri = CopyFile(source, target, fileItem);
                    break;
                case FileItem.CompressFormat.Zip:
                    fileItem.Uri = CopyZipFile(source, target, fileItem);
                    break;
                default: throw new NotSupportedException("不支持的压缩类型");
            }
        }

        /// <summary>
        /// Packs a single file into '&lt;Name&gt;.zip' under target; for example, Name 'a.dll'
        /// gives 'a.dll.zip'. The file is added with an empty archive directory, so its entry name
        /// is just the file name, which is what CopyUnzipFile looks up. The zip name relative to
        /// target is returned and becomes the item's Uri.
        /// </summary>
        private string CopyZipFile(string source, string target, FileItem fileItem)
        {
            string fileName = fileItem.Name;
            string zipFileName = string.Format("{0}.zip", fileName);

            string sourcePath = Path.Combine(source, fileName);
            string targetPath = Path.Combine(target, zipFileName);

            // Ensures the archive's parent directory exists before the zip is saved.
            CreateDirectory(targetPath);
            using (var zipFile = new ZipFile(Encoding.Default))
            {
                zipFile.AddFile(sourcePath, string.Empty);
                zipFile.Save(targetPath);
            }

            return zipFileName;
        }

        /// <summary>
        /// Nothing is needed for a path with no directory part or for an existing directory;
        /// Directory.CreateDirectory also creates any missing intermediate levels.
        /// </summary>
        private void CreateDirectory(string filePath)
        {
            string targetDir = Path.GetDirectoryName(filePath);
            if (string.IsNullOrEmpty(targetDir))
                return;
            if (Directory.Exists(targetDir))
                return;

            Directory.CreateDirectory(targetDir);
        }

        /// <summary>
        /// Copies the file uncompressed, overwriting any existing copy, and returns the plain name
        /// to be used as the item's Uri.
        /// </summary>
        private string CopyFile(string source, string target, FileItem fileItem)
        {
            string fileName = fileItem.Name;
            string sourcePath = Path.Combine(source, fileName);
            string targetPath = Path.Combine(target, fileName);

            CreateDirectory(targetPath);
            File.Copy(sourcePath, targetPath, true);

            return fileName;
        }

        /// <summary>
        /// Walks the tree depth-first: the files of the current directory come first, then each
        /// subdirectory's files. relativePath grows by one directory name per level, for example ''
        /// then 'bin' then 'bin\x86', and the returned array is flat.
        /// </summary>
        private FileItem[] ScanFiles(string source, string relativePath)
        {
            var fileItems = new List<FileItem>();

            var files = Directory.GetFiles(source);
            Array.ForEach(files, file => fileItems.Add(CreateFileItem(file, relativePath)));

            var dirs = Directory.GetDirectories(source);
            foreach (var dir in dirs)
            {
                var name = Path.GetFileName(dir);
                // GetFileName yields an empty name only for paths such as roots or ones ending in
                // a separator; such a directory cannot be given a relative name, so scanning
                // stops.
                if (string.IsNullOrEmpty(name))
                    throw new NotSupportedException(string.Format("无法从以下路径获取目录名：{0}", dir));

                var relative = string.IsNullOrEmpty(relativePath) ? name : Path.Combine(relativePath, name);
                fileItems.AddRange(ScanFiles(dir, relative));
            }
            return fileItems.ToArray();
        }

        private void CreateCheckCodes(string source, FileItem[] fileItems, CheckCode.CheckCodeType codeType)
        {
            Array.ForEach(fileItems, fileItem => SetFileItemCheckCode(source, fileItem, codeType));
        }

        /// <summary>
        /// Hashes the file found at source plus the item's Name with the requested algorithm and
        /// stores the result on the item.
        /// </summary>
        private void SetFileItemCheckCode(string source, FileItem fileItem, CheckCode.CheckCodeType codeType)
        {
            var path = Path.Combine(source, fileItem.Name);
            fileItem.CheckCode = FileItem.GetFileCheckCode(path, codeType);
        }
    }
}
