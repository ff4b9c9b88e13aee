/*
 * Looks up a property list's value by key and can parse it as an int or a float. The number
 * readers go through GetValue, so a null list, a missing key and unparsable text all give null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Evlanix.StoryBuilder
{
    /// <summary>
    /// Reads a value from a property list by key (any case); null when absent or not a number.
    /// </summary>
    public static class StringKeyValExtensions
    {
        public static string GetValue(this List<StringKeyVal> list, string key)
        {
            if (list == null)
            {
                return null;
            }
            // On duplicate keys the first entry wins.
            var prop = list.FirstOrDefault(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase));
            return prop == null ? null : prop.Value;
        }

        public static int? GetValueInt(this List<StringKeyVal> list, string key)
        {
            int result;
            // NumberStyles.Integer allows surrounding spaces and a sign, so " -12 " gives -12, but
            // "1,000" gives null.
            if (int.TryParse(list.GetValue(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            return null;
        }

        public static float? GetValueFloat(this List<StringKeyVal> list, string key)
        {
            float result;
            // NumberStyles.Float with the invariant culture reads "1.5e2" as 150, but "1,5" gives
            // null.
            if (float.TryParse(list.GetValue(key), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                return result;
            }
            return null;
        }
    }
}
