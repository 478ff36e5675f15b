using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace X.CommLib
{
    /// <summary>
    /// Values kept in one JSON file, each under the name of the property that reads or writes it.
    /// </summary>
    public class JsonDatas
    {
        private JObject datas = new JObject();

        private string filePath;

        protected JsonDatas()
        {
        }

        /// <summary>
        /// Reads the file; a missing file starts empty and is created by the first Save.
        /// </summary>
        public void LoadFromFile(string path)
        {
            filePath = path;
            datas = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        public void Save()
        {
            lock (datas)
            {
                File.WriteAllText(filePath, datas.ToString(Formatting.Indented));
            }
        }

        protected T InnerGetValue<T>(T defaultValue, [CallerMemberName] string name = null)
        {
            lock (datas)
            {
                var token = datas[name];
                return token == null || token.Type == JTokenType.Null ? defaultValue : token.ToObject<T>();
            }
        }

        protected void InnerSetValue<T>(T value, [CallerMemberName] string name = null)
        {
            lock (datas)
            {
                datas[name] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
            }
        }
    }
}
