using System;

namespace X.CommLib
{
    public static class AppPathBase
    {
        /// <summary>
        /// The folder the program runs from.
        /// </summary>
        public static string RunPath => AppDomain.CurrentDomain.BaseDirectory;
    }
}
