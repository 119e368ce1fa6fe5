using System.Collections.Generic;
using System.Text.Json;

namespace FBIntegration
{
    /// <summary>
    /// Helpers for Graph API answers. JSON becomes Dictionary&lt;string, object&gt;, List&lt;object&gt;,
    /// string, long (whole numbers), double, bool or null.
    /// </summary>
    public static class Util
    {
        public static Dictionary<string, object> DeserializeJSONRequest(string raw)
        {
            return ToObject(JsonDocument.Parse(raw).RootElement) as Dictionary<string, object>;
        }

        /// <summary>
        /// The "data" list of an answer: score entries ("user" {name, id}, "score") or friends
        /// ("name", "id").
        /// </summary>
        public static List<object> DeserializeScores(string raw)
        {
            return DeserializeJSONRequest(raw)["data"] as List<object>;
        }

        /// <summary>
        /// Graph path of a profile picture, e.g. "/42/picture?width=128&amp;height=128"; the answer
        /// is the image itself.
        /// </summary>
        public static string GetPictureURL(string id, int? width = null, int? height = null, string type = null)
        {
            List<string> query = new List<string>();
            if (width != null) query.Add("width=" + width);
            if (height != null) query.Add("height=" + height);
            if (type != null) query.Add("type=" + type);
            return "/" + id + "/picture" + (query.Count > 0 ? "?" + string.Join("&", query) : "");
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                        dict[property.Name] = ToObject(property.Value);
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                        list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    return element.TryGetInt64(out whole) ? whole : (object)element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
