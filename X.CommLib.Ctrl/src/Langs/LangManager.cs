/*
 * Supplies localized strings from INI files, with each manager able to fall back to another. A
 * manager holds one parsed IniData and an optional fallback manager fixed at construction.
 * GetString looks in the "Strings" section, unescapes the value, and otherwise asks the fallback
 * chain, throwing only when no manager in the chain has the key. Loading by culture builds a chain
 * such as zh-CN.ini over zh.ini over the caller's fallback. Files are looked up in a directory
 * that defaults to the relative path "Langs". The "Options" section supplies the AUTH value.
 */
using IniParser;
using IniParser.Model;
using IniParser.Parser;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace X.CommLib.Ctrl.Langs
{
    /// <summary>
    /// 多语言支持管理器，多语言支持是从本文件从文件中读取，其格式是标准的ini格式，编码要求是带 bom 的 utf-8 格式
    /// </summary>
    public class LangManager
    {
        /// <summary>
        /// 构造一个语言管理器实例
        /// </summary>
        /// <param name="manager">默认的语言管理器，当在 manager 中找不到指定的语言支持时，使用默认语言管理器对应的语言支持</param>
        public LangManager(LangManager manager = null)
        {
            // The fallback is readonly, so a manager's chain cannot change after construction.
            defaultManager = manager;
        }

        /// <summary>
        /// 获取当前语言支持的作者
        /// </summary>
        public string Auth => GetOption("AUTH");

        /// <summary>
        /// 载入当前语言管理器
        /// </summary>
        public static LangManager LoadCurrentLangManager(LangManager defaultManager = null, string langDirecotry = null)
        {
            // Uses the UI culture of the calling thread.
            var ci = CultureInfo.CurrentUICulture;
            return LoadLangManager(ci, defaultManager, langDirecotry);
        }

        /// <summary>
        /// 获取本地已经存在的语言支持
        /// </summary>
        public static CultureInfo[] LoadLangCultureInfos(string langDirectory = null)
        {
            // A relative directory such as the default "Langs" is resolved against the process's
            // current directory.
            langDirectory = GetLangDirecotry(langDirectory);

            if (!Directory.Exists(langDirectory)) return new CultureInfo[] { };

            var infos = new List<CultureInfo>();

            var files = Directory.GetFiles(langDirectory, "*.ini");
            foreach (var file in files)
            {
                var fileName = Path.GetFileNameWithoutExtension(file);
                if (string.IsNullOrWhiteSpace(fileName)) continue;

                try
                {
                    // File names that are not culture names make GetCultureInfo throw; the empty
                    // catch skips those files.
                    var info = CultureInfo.GetCultureInfo(fileName);
                    if (!infos.Contains(info))
                        infos.Add(info);
                }
                catch { }
            }

            return infos.ToArray();
        }

        /// <summary>
        /// 按指定的区域信息加载语言管理器
        /// </summary>
        public static LangManager LoadLangManager(CultureInfo cultureInfo, LangManager defaultManager = null, string langDirecotry = null)
        {
            var cultureName = cultureInfo.Name;
            var parts = cultureName.Split('-');
            // Only two-part names get a neutral level. For "zh-CN", Langs/zh.ini, if present,
            // becomes a manager over the given fallback, and zh-CN.ini is then loaded on top.
            // Names such as "zh-Hans-CN" skip this level.
            if (parts.Length == 2)
            {
                var langFilePath = GetLangFilePath(langDirecotry, $"{parts[0]}.ini");
                if (File.Exists(langFilePath))
                {
                    defaultManager = new LangManager(defaultManager);
                    defaultManager.LoadLangFile(langFilePath);
                }
            }

            var langFileName = $"{cultureName}.ini";

            return LoadLangManager(langFileName, defaultManager, langDirecotry);
        }

        /// <summary>
        /// 加载指定的语言文件
        /// </summary>
        public static LangManager LoadLangManager(string langFileName, LangManager defaultManager = null, string langDirecotry = null)
        {
            var langFilePath = GetLangFilePath(langDirecotry, langFileName);

            // Throws only when there is neither a file nor a fallback. With a fallback and no
            // file, the returned manager has no data and forwards every lookup.
            if (!File.Exists(langFilePath) && (defaultManager == null))
                throw new FileNotFoundException("找不到指定的语言文件", langFilePath);

            var langManager = new LangManager(defaultManager);

            if (File.Exists(langFilePath))
                langManager.LoadLangFile(langFilePath);

            return langManager;
        }

        /// <summary>
        /// 获取指定 key 的值
        /// </summary>
        /// <param name="key">指定的关键字</param>
        public string GetString(string key)
        {
            // A key found in this manager always wins, even over an empty value; the fallback is
            // asked only when the key is absent.
            var value = GetDataValue("Strings", key);
            if (value != null)
                return FormatStringValue(value);

            if (defaultManager != null) return defaultManager.GetString(key);

            throw new KeyNotFoundException($"语言值'{key}'没有定义");
        }

        /// <summary>
        /// 从指定的语言支持文件加载语言选项
        /// </summary>
        /// <param name="filePath">语言支持文件路径</param>
        /// <param name="encoding">指定的语言支持文件编码</param>
        public void LoadLangFile(string filePath, Encoding encoding = null)
        {
            var iniFileParser = new FileIniDataParser();
            // Without an explicit encoding the file is read as UTF-8. Each Load method replaces
            // iniData entirely, with no merging.
            iniData = iniFileParser.ReadFile(filePath, encoding ?? Encoding.UTF8);
        }

        /// <summary>
        /// 从指定的流读取器加载语言支持
        /// </summary>
        public void LoadLangStream(StreamReader streamReader)
        {
            var iniFileParser = new StreamIniDataParser();
            iniData = iniFileParser.ReadData(streamReader);
        }

        /// <summary>
        /// 从语言支持字符串加载语言支持
        /// </summary>
        public void LoadLangString(string iniString)
        {
            var iniDataParser = new IniDataParser();
            iniData = iniDataParser.Parse(iniString);
        }

        private static string GetLangDirecotry(string langDirecotry = null)
        {
            // Only null is replaced; an empty string stays empty and leaves file names relative to
            // the current directory.
            langDirecotry = langDirecotry ?? "Langs";

            return langDirecotry;
        }

        private static string GetLangFilePath(string langDirecotry, string langFileName)
        {
            langDirecotry = GetLangDirecotry(langDirecotry);

            var langFilePath = Path.Combine(langDirecotry, langFileName);

            return langFilePath;
        }

        private static void Test()
        {
            var desktopDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            var langManager = LoadCurrentLangManager(null, desktopDirectory);

            Console.WriteLine("作者：" + langManager.Auth);

            var str = langManager.GetString("TestKey");

            Console.WriteLine(str);
        }

        private string FormatStringValue(string value)
        {
            MatchEvaluator replace = match =>
            {
                switch (match.Value)
                {
                    case @"\\":
                        return @"\";
                    case @"\r":
                        return "\r";
                    case @"\n":
                        return "\n";
                }

                return match.Value;
            };

            // The pattern matches a backslash plus one non-whitespace character, left to right and
            // without overlap. Only \\, \r and \n are translated; others such as \t stay as
            // written. For example, `a\nb` becomes two lines, while `\\n` becomes the literal text
            // `\n`.
            var str = Regex.Replace(value, @"\\\S", replace);

            return str;
        }

        private string GetDataValue(string section, string key, string defaultValue = null)
        {
            var data = iniData;
            // A manager that has loaded no file returns the default instead of throwing.
            if (data == null) return defaultValue;

            var keys = data.Sections[section];
            if (keys == null) return defaultValue;

            var keyData = keys.GetKeyData(key);
            if (keyData != null) return keyData.Value;

            return defaultValue;
        }

        private string GetOption(string key, string defaultValue = "")
        {
            // Options default to an empty string and never consult the fallback, so Auth is empty
            // rather than null when unset.
            return GetDataValue("Options", key, defaultValue);
        }

        private readonly LangManager defaultManager;

        private IniData iniData;
    }
}
