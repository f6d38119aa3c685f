using System.Collections.Generic;

namespace Assets.Core.Extensions
{
    /// <summary>
    /// Reads typed values from the nodes that fastJSON parses.
    /// </summary>
    public static class DictionaryExtensions
    {
        public static string GetString(this Dictionary<string, object> node, string key, string defaultValue)
        {
            object value;
            return node != null && node.TryGetValue(key, out value) && value != null ? value.ToString() : defaultValue;
        }

        /// <summary>
        /// A missing key gives an empty node.
        /// </summary>
        public static Dictionary<string, object> GetNode(this Dictionary<string, object> node, string key)
        {
            object value;
            return node != null && node.TryGetValue(key, out value) && value is Dictionary<string, object> ? (Dictionary<string, object>)value : new Dictionary<string, object>();
        }
    }
}
