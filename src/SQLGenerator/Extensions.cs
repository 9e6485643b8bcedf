/*
 * Turns key/value data into string dictionaries, converting every value with the invariant
 * culture; a null value stays null rather than becoming an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Library.SQLGenerator
{
    public static class Extensions
    {
        /// <summary>
        /// Pairs alternating keys and values: { "id", 1, "name", "a" } gives id = "1", name = "a".
        /// </summary>
        public static Dictionary<string, string> ToDictionary(this object[] pairs)
        {
            var result = new Dictionary<string, string>();
            // Steps by two, so with five elements the fifth key has no value and is dropped; Add
            // throws on a repeated key.
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                result.Add(ToInvariantString(pairs[i]), ToInvariantString(pairs[i + 1]));
            }
            return result;
        }

        public static Dictionary<string, string> ConvertToStringValues(this Dictionary<string, object> values)
        {
            return values.ToDictionary(v => v.Key, v => ToInvariantString(v.Value));
        }

        private static string ToInvariantString(object value)
        {
            return value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
