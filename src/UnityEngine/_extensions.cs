/*
 * Helpers placed in the UnityEngine namespace, so any file that imports it can use them. They
 * split text into trimmed, non-empty lines, compare strings without case and without failing on a
 * null source, and check a Collider's or Collision's tag without case, either against a given tag
 * or against another behaviour's tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace UnityEngine
{
    public static class _extensions
    {
        public static string[] ToLines(this string s)
        {
            List<string> lines = new List<string>();
            // Splitting on the platform newline, \r and \n handles Windows, Unix and old Mac line
            // endings. For example, "a\r\n  \nb" gives "a" and "b", because lines that are blank
            // after trimming are dropped.
            String[] splitStrings = s.Split(new string[] { Environment.NewLine, "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < splitStrings.Length; i++)
            {
                var ss = splitStrings[i].Trim();
                if (!string.IsNullOrEmpty(ss))
                {
                    lines.Add(ss);
                }
            }
            return lines.ToArray();
        }
        public static bool SameAs(this string source, string compareTo)
        {
            // A null source never matches, not even null. A null compareTo returns false.
            if (source == null)
                return false;
            return source.Equals(compareTo, StringComparison.OrdinalIgnoreCase);
        }
        public static bool HasTag(this Collider source, string tag)
        {
            // A missing object or tag gives false instead of throwing. "Player" matches "player".
            if (source == null || source.gameObject == null || source.gameObject.tag == null)
                return false;
            return source.gameObject.tag.Equals(tag, StringComparison.OrdinalIgnoreCase);
        }
        public static bool HasTag(this Collision source, string tag)
        {
            if (source == null || source.gameObject == null || source.gameObject.tag == null)
                return false;
            return source.gameObject.tag.Equals(tag, StringComparison.OrdinalIgnoreCase);
        }
        public static bool HasSameTagAs(this Collision source, MonoBehaviour self)
        {
            if (source == null || source.gameObject == null || source.gameObject.tag == null)
                return false;
            // Only the source side is null-checked, so self must not be null.
            return source.gameObject.tag.Equals(self.gameObject.tag, StringComparison.OrdinalIgnoreCase);
        }
        public static bool HasSameTagAs(this Collider source, MonoBehaviour self)
        {
            if (source == null || source.gameObject == null || source.gameObject.tag == null)
                return false;
            return source.gameObject.tag.Equals(self.gameObject.tag, StringComparison.OrdinalIgnoreCase);
        }
    }
}
