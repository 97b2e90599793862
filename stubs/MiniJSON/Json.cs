// Stand-in for MiniJSON: parsing is done by Newtonsoft.Json, the result is given as Hashtable/ArrayList/plain values.
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
    public static class Json
    {
        /// <summary>
        /// JSON text → Hashtable (object), ArrayList (array), string, long, double, bool or null.
        /// Invalid JSON gives null.
        /// </summary>
        public static object Deserialize(string json)
        {
            if (json == null)
                return null;
            try
            {
                // Dates stay strings.
                using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                {
                    JToken token = JToken.ReadFrom(reader);
                    if (reader.Read())
                        return null; // text after the value
                    return Convert(token);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Convert(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    // Objects become Hashtable and arrays ArrayList here, while MiniJSON's
                    // Json.Deserialize returns Dictionary<string, object> and List<object>.
                    Hashtable table = new Hashtable();
                    foreach (JProperty property in ((JObject)token).Properties())
                        table[property.Name] = Convert(property.Value);
                    return table;
                case JTokenType.Array:
                    ArrayList list = new ArrayList();
                    foreach (JToken item in (JArray)token)
                        list.Add(Convert(item));
                    return list;
                case JTokenType.Integer:
                    object value = ((JValue)token).Value;
                    return value is long ? value : (double)token; // beyond long: double
                case JTokenType.Float:
                    return (double)token;
                case JTokenType.Boolean:
                    return (bool)token;
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                case JTokenType.String:
                    return (string)token;
                default:
                    return token.ToString();
            }
        }
    }
}
