using System;
using System.Diagnostics;

namespace X.CommLib.Miscellaneous
{
    public static class ProductAppInfo
    {
        public static Version GetFileVersion(string path)
        {
            var info = FileVersionInfo.GetVersionInfo(path);
            return new Version(info.FileMajorPart, info.FileMinorPart, info.FileBuildPart, info.FilePrivatePart);
        }
    }
}
