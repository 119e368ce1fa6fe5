// Stand-in for SimpleJSON, the small JSON library the game bundled, not the library: a parser of its
// own on top of System.Text.Json with the members the game reads. A missing key or index reads as an
// empty value (Value "", AsInt 0, Count 0), so chains like data["data"][0]["score"] never fail. An
// object can also be indexed by position, in the order of its keys.
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument doc = JsonDocument.Parse(aJSON))
            {
                return new JSONNode(doc.RootElement.Clone());
            }
        }
    }

    public class JSONNode
    {
        private readonly JsonElement element; // default (Undefined) for a missing key or index

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement value = default;
                if (element.ValueKind == JsonValueKind.Object)
                {
                    element.TryGetProperty(aKey, out value);
                }
                return new JSONNode(value);
            }
        }

        public JSONNode this[int aIndex]
        {
            get
            {
                if (element.ValueKind == JsonValueKind.Object)
                {
                    return new JSONNode(element.EnumerateObject().Select(p => p.Value).ElementAtOrDefault(aIndex));
                }
                bool found = element.ValueKind == JsonValueKind.Array && aIndex >= 0 && aIndex < Count;
                return new JSONNode(found ? element[aIndex] : default);
            }
        }

        public int Count
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.Array: return element.GetArrayLength();
                    case JsonValueKind.Object: return element.EnumerateObject().Count();
                    default: return 0;
                }
            }
        }

        /// <summary>The text of a string, number or boolean ("true"/"false"); "" for anything else.</summary>
        public string Value
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.String: return element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False: return element.GetRawText();
                    default: return "";
                }
            }
        }

        /// <summary>A number or numeric string, truncated; 0 otherwise.</summary>
        public int AsInt
        {
            get
            {
                double d;
                return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
            }
        }

        /// <summary>true/false (also as strings), or a non-zero number.</summary>
        public bool AsBool
        {
            get
            {
                bool b;
                return bool.TryParse(Value, out b) ? b : AsInt != 0;
            }
        }

        public static implicit operator string(JSONNode d)
        {
            return d == null ? null : d.Value;
        }

        public override string ToString()
        {
            return element.ValueKind == JsonValueKind.Undefined ? "" : element.GetRawText();
        }
    }
}
