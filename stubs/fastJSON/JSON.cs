// Stand-in for the fastJSON library's JSON class, which is not served: parsing is handed on to
// System.Text.Json and gives fastJSON's types (Dictionary<string, object>, List<object>, string,
// long, double, bool, null); ToJSON writes such objects back.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace fastJSON
{
    public static class JSON
    {
        public static object Parse(string json)
        {
            using (var document = JsonDocument.Parse(json))
            {
                return ToObject(document.RootElement);
            }
        }

        public static string ToJSON(object obj)
        {
            return JsonSerializer.Serialize(obj);
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    return element.EnumerateObject().ToDictionary(p => p.Name, p => ToObject(p.Value));
                case JsonValueKind.Array:
                    return element.EnumerateArray().Select(ToObject).ToList();
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long integer;
                    return element.TryGetInt64(out integer) ? (object)integer : element.GetDouble();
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
