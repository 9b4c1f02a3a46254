using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace PELDEBEX.Utils.Json
{
    /// <summary>
    /// Reads and writes objects as JSON files (Newtonsoft.Json).
    /// </summary>
    public static class JsonUtils
    {
        /// <summary>
        /// The default resolver writes [Serializable] types by their fields, so private state is kept.
        /// </summary>
        private static readonly IContractResolver DefaultResolver = new DefaultContractResolver
        {
            IgnoreSerializableAttribute = false
        };

        /// <summary>
        /// Writes a value to a JSON file; null settings mean the defaults.
        /// </summary>
        public static void ToJsonFile(object value, string file, JsonSerializerSettings settings, bool indented = true)
        {
            var json = JsonConvert.SerializeObject(value, indented ? Formatting.Indented : Formatting.None, settings ?? CreateDefaultSettings());
            File.WriteAllText(file, json, new UTF8Encoding(false));
        }

        /// <summary>
        /// Reads a value from a JSON file; null settings mean the defaults.
        /// </summary>
        public static T FromJsonFile<T>(string file, JsonSerializerSettings settings)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(file, Encoding.UTF8), settings ?? CreateDefaultSettings());
        }

        private static JsonSerializerSettings CreateDefaultSettings()
        {
            return new JsonSerializerSettings { ContractResolver = DefaultResolver };
        }
    }
}
