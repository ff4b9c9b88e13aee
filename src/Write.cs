/*
 * Thin logging wrappers over Debug.Log. Collection fills the format's first slot with the list's
 * projected items joined by ", ".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Write
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }

    public static void Format(string format, params object[] args)
    {
        Debug.Log(string.Format(format, args));
    }

    public static void Collection<T>(string format, IEnumerable<T> list, Func<T, string> value)
    {
        // An empty list still logs, with the slot filled by an empty string. "Items: {0}" with 1
        // and 2 logs "Items: 1, 2".
        if (list.Count() < 1)
        {
            Debug.Log(string.Format(format, string.Empty));
            return;
        }

        Debug.Log(string.Format(format, string.Join(", ", list.Select(x => value(x)).ToArray())));
    }
}
