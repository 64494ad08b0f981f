// Stand-in for Facebook.MiniJSON (the JSON reader bundled with the Facebook SDK), on System.Text.Json:
// objects become Dictionary<string, object>, arrays List<object>, numbers long or double.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        // Returns null when the text is not JSON.
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try { return Convert(JsonSerializer.Deserialize<JsonElement>(json)); }
            catch (JsonException) { return null; }
        }

        static readonly JsonSerializerOptions Plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static string Serialize(object obj) => JsonSerializer.Serialize(obj, Plain);

        static object Convert(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                        dict[property.Name] = Convert(property.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                        list.Add(Convert(item));
                    return list;
                case JsonValueKind.String: return element.GetString();
                case JsonValueKind.Number: return element.TryGetInt64(out long l) ? (object)l : element.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
