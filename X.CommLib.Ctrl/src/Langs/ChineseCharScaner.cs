/*
 * Finds Chinese text in C# source files under a directory tree and can write the findings to CSV.
 * ScanDirectory walks the tree recursively. ScanSourceFile detects each file's encoding with the
 * Ude charset detector and reads the file. RemoveComment then blanks every comment while keeping
 * line breaks. ScanSourceContent pairs the blanked lines with the original lines, and
 * GetChineseString pulls out the runs of Chinese characters. Each hit becomes a ReportItem
 * carrying its one-based line number, the original line and the file path. Progress is reported
 * through the inherited PostLoggingMessage.
 */
using CsvHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ude;
using X.CommLib.Logs;

namespace X.CommLib.Ctrl.Langs
{
    public class ChineseCharScaner : NormalLogginger
    {
        /// <summary>
        /// Holds one report row: the Chinese runs found on a line, where that line is, and its full
        /// original text.
        /// </summary>
        public class ReportItem
        {
            public string ChineseString { get; set; }
            public int Line { get; set; }
            public string OriginalLine { get; set; }
            public string SourceFile { get; set; }

            /// <summary>
            /// Derived from SourceFile, so it is empty until SourceFile is set, which
            /// ScanSourceFile does after scanning.
            /// </summary>
            public string SourceFileName
            {
                get
                {
                    var file = SourceFile;
                    if (!string.IsNullOrWhiteSpace(file)) return Path.GetFileName(file);

                    return string.Empty;
                }
            }
        }

        public void SaveReportItems(IEnumerable<ReportItem> reportItems, string reportFile)
        {
            // Opens the file in append mode, so repeated calls add rows to an existing file. No
            // header row is written; the column order is file name, line, Chinese text, original
            // line and full path.
            using (TextWriter writer = new StreamWriter(reportFile, true, Encoding.Default))
            using (var csvWriter = new CsvWriter(writer))
            {
                foreach (var item in reportItems)
                {
                    csvWriter.WriteField(item.SourceFileName);
                    csvWriter.WriteField(item.Line);
                    csvWriter.WriteField(item.ChineseString);
                    csvWriter.WriteField(item.OriginalLine);
                    csvWriter.WriteField(item.SourceFile);
                    csvWriter.NextRecord();
                }
            }
        }

        /// <summary>
        /// Recursive and depth-first: a directory's own .cs files are scanned before its
        /// subdirectories, and all results are collected into one list.
        /// </summary>
        public IEnumerable<ReportItem> ScanDirectory(string sourceDirectory)
        {
            PostLoggingMessage($"开始扫描目录：{sourceDirectory}");

            var reportItems = new List<ReportItem>();

            var files = Directory.GetFiles(sourceDirectory, "*.cs");
            Array.ForEach(files, file => reportItems.AddRange(ScanSourceFile(file)));

            var directories = Directory.GetDirectories(sourceDirectory);
            Array.ForEach(directories, directory => reportItems.AddRange(ScanDirectory(directory)));

            return reportItems;
        }

        /// <summary>
        /// content is the comment-blanked text and originalContent is the file as read. Their lines
        /// match one-to-one only because RemoveComment keeps every CR and LF.
        /// </summary>
        public ReportItem[] ScanSourceContent(string content, string originalContent)
        {
            var lines = ReadAllLines(content);
            var originalLines = ReadAllLines(originalContent);

            if (lines.Length != originalLines.Length)
                throw new NotSupportedException("代码解析不一致");


            var reportItems = new List<ReportItem>();
            for (var i = 0; i < lines.Length; i++)
            {
                var line = lines[i];

                var chineseString = GetChineseString(line);

                if (!string.IsNullOrWhiteSpace(chineseString))
                {

                    var item = new ReportItem
                    {
                        Line = i + 1,
                        ChineseString = chineseString,
                        OriginalLine = originalLines[i],
                    };

                    reportItems.Add(item);
                }
            }

            return reportItems.ToArray();
        }

        public ReportItem[] ScanSourceFile(string sourceFile)
        {
            PostLoggingMessage($"开始扫描文件：{sourceFile}");

            using (var fileStream = File.OpenRead(sourceFile))
            {
                // The detector reads the stream but puts the position back, so the reader below
                // starts from the beginning.
                var encoding = GetStreamEncoding(fileStream);

                // A byte order mark in the file takes precedence over the detected encoding.
                using (var reader = new StreamReader(fileStream, encoding, true))
                {
                    var content = reader.ReadToEnd();

                    var newContent = RemoveComment(content);

                    var reportItems = ScanSourceContent(newContent, content);

                    Array.ForEach(reportItems, item => { item.SourceFile = sourceFile; });

                    return reportItems;
                }
            }
        }

        private static Encoding GetStreamEncoding(FileStream fileStream)
        {
            var lastPosition = fileStream.Position;

            try
            {
                // The detector reads from the current position, so the stream is rewound to feed
                // it the whole file.
                fileStream.Position = 0;

                var detector = new CharsetDetector();
                detector.Feed(fileStream);
                detector.DataEnd();

                // When the detector reports no charset, the system default encoding is used.
                return detector.Charset == null ? Encoding.Default : Encoding.GetEncoding(detector.Charset);
            }
            finally
            {
                // Restores the position even if detection throws, so the caller's reader is
                // unaffected.
                fileStream.Position = lastPosition;
            }
        }

        private string GetChineseString(string line)
        {
            // The range U+4E00 to U+9FA5 covers common CJK ideographs but not Chinese punctuation,
            // so "你好，世界" yields "你好 # 世界".
            const string chineseRegex = @"[\u4E00-\u9FA5]+";

            var list = new List<string>();
            var match = Regex.Match(line, chineseRegex);

            while (match.Success)
            {
                list.Add(match.Value);
                match = match.NextMatch();
            }

            return string.Join(" # ", list);
        }

        private string GetReportFilePath()
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var file = Path.Combine(folder, "带中文代码.csv");
            if (File.Exists(file))
                File.Delete(file);

            return file;
        }

        /// <summary>
        /// StringReader.ReadLine splits on CR, LF or CRLF and returns no extra empty line after a
        /// trailing line break, so both texts split the same way.
        /// </summary>
        private string[] ReadAllLines(string content)
        {
            var lines = new List<string>();
            using (var reader = new StringReader(content))
            {
                while (true)
                {
                    var line = reader.ReadLine();
                    if (line == null) break;

                    lines.Add(line);
                }
            }

            return lines.ToArray();
        }

        /// <summary>
        /// 删除代码注释
        /// </summary>
        private string RemoveComment(string content)
        {

            MatchEvaluator removeEvaluator = match =>
            {
                // String and character literals are kept as they are.
                if (match.Groups[1].Success) return match.Value;
                var chars = Array.ConvertAll(match.Value.ToCharArray(), ch => ch == '\r' || ch == '\n' ? ch : ' ');
                return new string(chars);
            };

            // Multiline makes $ stop at the end of each line; Singleline lets a block comment
            // cross lines. String and character literals are matched first, so a comment marker
            // inside one, such as the // of a URL, starts no comment.
            const string pattern = @"(@""(?:""""|[^""])*""|""(?:\\.|[^""\\\r\n])*""|'(?:\\.|[^'\\\r\n])*')|(//.*?$)|(/\*.*?\*/)";

            var newContent = Regex.Replace(content, pattern, removeEvaluator, RegexOptions.Multiline | RegexOptions.Singleline);

            return newContent;
        }

    }
}
