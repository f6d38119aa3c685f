using System.Collections.Generic;

namespace Assets.Core.Extensions
{
    /// <summary>
    /// Reads typed values from the nodes that fastJSON parses.
    /// </summary>
    public static class DictionaryExtensions
    {
        private static object Get(Dictionary<string, object> node, string key)
        {
            object value;
            return node != null && node.TryGetValue(key, out value) ? value : null;
        }

        public static string GetString(this Dictionary<string, object> node, string key, string defaultValue)
        {
            var value = Get(node, key);
            return value != null ? value.ToString() : defaultValue;
        }

        /// <summary>
        /// A missing key gives an empty node.
        /// </summary>
        public static Dictionary<string, object> GetNode(this Dictionary<string, object> node, string key)
        {
            return Get(node, key) as Dictionary<string, object> ?? new Dictionary<string, object>();
        }

        public static int GetInt(this Dictionary<string, object> node, string key, int defaultValue)
        {
            var value = Get(node, key);
            return value != null ? System.Convert.ToInt32(value) : defaultValue;
        }

        public static float GetFloat(this Dictionary<string, object> node, string key, float defaultValue)
        {
            var value = Get(node, key);
            return value != null ? System.Convert.ToSingle(value) : defaultValue;
        }

        public static bool GetBool(this Dictionary<string, object> node, string key, bool defaultValue)
        {
            var value = Get(node, key);
            return value is bool ? (bool)value : defaultValue;
        }

        /// <summary>
        /// A missing key gives an empty list.
        /// </summary>
        public static List<object> GetList(this Dictionary<string, object> node, string key)
        {
            return Get(node, key) as List<object> ?? new List<object>();
        }

        /// <summary>
        /// Reads the value for a level from a list that holds one value per level, starting at
        /// level 1; levels past the end take the last value, and an empty list gives 0.
        /// </summary>
        public static int GetByLevel(this Dictionary<string, object> node, string key, int level)
        {
            var values = node.GetList(key);
            return values.Count == 0 ? 0 : System.Convert.ToInt32(values[System.Math.Max(0, System.Math.Min(level, values.Count) - 1)]);
        }
    }
}
