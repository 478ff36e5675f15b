using System;
using System.IO;
using System.Security.Cryptography;

namespace X.CommLib.Ctrl.Updaters
{
    /// <summary>
    /// One file of a package: where it lies in the package (Uri), its path in the target (Name),
    /// its size, compression and check code.
    /// </summary>
    public class FileItem
    {
        public enum CompressFormat
        {
            None,
            Zip
        }

        public FileItem(string uri)
        {
            Uri = uri;
            Name = uri;
        }

        public string Uri { get; set; }

        public string Name { get; set; }

        public long Size { get; set; }

        public CompressFormat Compression { get; set; }

        public CheckCode CheckCode { get; set; } = new CheckCode();

        public static long GetFileSize(string path)
        {
            return new FileInfo(path).Length;
        }

        public static CheckCode GetFileCheckCode(string path, CheckCode.CheckCodeType type)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(path))
            {
                var hash = md5.ComputeHash(stream);
                return new CheckCode { Type = type, Code = BitConverter.ToString(hash).Replace("-", string.Empty) };
            }
        }
    }

    public class CheckCode : IComparable<CheckCode>
    {
        public enum CheckCodeType
        {
            Md5
        }

        public CheckCodeType Type { get; set; }

        public string Code { get; set; }

        public bool IsEmpty => string.IsNullOrEmpty(Code);

        public int CompareTo(CheckCode other)
        {
            var result = Type.CompareTo(other.Type);
            return result != 0 ? result : string.Compare(Code, other.Code, StringComparison.OrdinalIgnoreCase);
        }
    }
}
