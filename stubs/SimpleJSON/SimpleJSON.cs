// Stand-in for SimpleJSON: JSON.Parse and JSONNode on System.Text.Json. A missing member or position gives
// an empty node (string null, AsInt 0, AsBool false, Count 0).
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>
        /// Text that System.Text.Json rejects, such as unquoted keys, throws JsonException here,
        /// where SimpleJSON's own lenient parser accepts it.
        /// </summary>
        public static JSONNode Parse(string text) => new JSONNode(JsonSerializer.Deserialize<JsonElement>(text));
    }

    public class JSONNode
    {
        static readonly JSONNode Missing = new JSONNode(default(JsonElement));
        readonly JsonElement element;

        internal JSONNode(JsonElement element) { this.element = element; }

        JsonValueKind Kind => element.ValueKind;

        // By position: the element of an array, or the value of an object's n-th member.
        public JSONNode this[int index]
        {
            get
            {
                if (index < 0 || index >= Count) return Missing;
                if (Kind == JsonValueKind.Array) return new JSONNode(element[index]);
                return new JSONNode(element.EnumerateObject().ElementAt(index).Value);
            }
        }

        public JSONNode this[string name]
        {
            get
            {
                if (Kind == JsonValueKind.Object && element.TryGetProperty(name, out JsonElement value))
                    return new JSONNode(value);
                return Missing;
            }
        }

        public int Count
        {
            get
            {
                if (Kind == JsonValueKind.Array) return element.GetArrayLength();
                if (Kind == JsonValueKind.Object) return element.EnumerateObject().Count();
                return 0;
            }
        }

        string Value
        {
            get
            {
                switch (Kind)
                {
                    case JsonValueKind.String: return element.GetString();
                    case JsonValueKind.Number: return element.GetRawText();
                    case JsonValueKind.True: return "true";
                    case JsonValueKind.False: return "false";
                    default: return null;
                }
            }
        }

        public int AsInt
        {
            get
            {
                double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number);
                return (int)number;
            }
        }

        public bool AsBool
        {
            get
            {
                if (bool.TryParse(Value, out bool flag)) return flag;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double number) && number != 0;
            }
        }

        public static implicit operator string(JSONNode node) => node?.Value;
    }
}
