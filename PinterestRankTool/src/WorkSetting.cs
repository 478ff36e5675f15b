/*
 * Holds the tool's work settings as named values on a JsonDatas base and loads them from the
 * settings file in the run path. The constructor is private, so LoadDefaultSetting is the only way
 * shown to obtain an instance. Each array is stored as one semicolon-joined string.
 */
using System;
using System.IO;
using X.CommLib;
using X.CommLib.Miscellaneous;

namespace PinterestRankTool
{
    public class WorkSetting : JsonDatas
    {
        WorkSetting()
        {
        }

        public string Domain
        {
            get { return this.InnerGetValue<string>(string.Empty); }
            set { this.InnerSetValue(value); }
        }

        public string[] Keywords
        {
            get
            {
                var text = this.InnerGetValue<string>(string.Empty);
                // Splitting means an unset value yields one empty string, not an empty array, and
                // a keyword containing ';' comes back as two. Example: { "a;b", "c" } is saved as
                // "a;b;c" and read back as three items.
                return text.Split(';');
            }
            set
            {
                string text = string.Join(";", value);
                this.InnerSetValue(text);
            }
        }

        public string[] OtherDomains
        {
            get
            {
                var text = this.InnerGetValue<string>(string.Empty);
                return text.Split(';');
            }
            set
            {
                string text = string.Join(";", value);
                this.InnerSetValue(text);
            }
        }

        public string SearchPage
        {
            // Defaults to "1" and is kept as text rather than a number.
            get { return this.InnerGetValue<string>("1"); }
            set { this.InnerSetValue(value); }
        }

        public string TaskNumber
        {
            get { return this.InnerGetValue<string>("1"); }
            set { this.InnerSetValue(value); }
        }

        public string Useragent
        {
            get { return this.InnerGetValue<string>(string.Empty); }
            set { this.InnerSetValue(value); }
        }

        public static WorkSetting LoadDefaultSetting()
        {
            string fileName = Path.Combine(AppPathBase.RunPath, ProductNames.SettingFileName);
            WorkSetting result = new WorkSetting();
            result.LoadFromFile(fileName);
            return result;
        }
    }
}
