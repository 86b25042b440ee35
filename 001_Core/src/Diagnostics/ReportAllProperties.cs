/*
 * Extension that flattens any object's top-level JSON properties into a string dictionary, in the
 * form the analytics middleware sends as event properties.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;

namespace Core.Diagnostics
{
    public static class ReportAllProperties
    {
        public static Dictionary<string, string> show<T>(this T instance) where T : class
        {
            // Replaces the global Json.NET default settings on every call, so JObject.FromObject
            // below writes enums as names, and later default serializations elsewhere do too.
            JsonConvert.DefaultSettings = () => new JsonSerializerSettings
            {
                Converters = { new StringEnumConverter() }
            };
            if (instance == null)
            {
                return new Dictionary<string, string>();
            }
            
            var propertiesDictionary = new Dictionary<string, string>();
            JObject jsonObject = JObject.FromObject(instance);
            foreach (var item in jsonObject)
            {
                string key = item.Key;
                var value = item.Value;
                // Values become compact JSON text, so nested objects and arrays stay on one line.
                propertiesDictionary.Add(key, value.ToString(Formatting.None));
            }
            return propertiesDictionary;
        }
    }
}
