using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Small helpers for delegates.
/// </summary>
public static class FunUtil
{
    /// <summary>
    /// Invokes the action when it has listeners.
    /// </summary>
    public static void SafePostEvent(this Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void SafePostEvent<T>(this Action<T> action, T arg)
    {
        if (action != null)
        {
            action(arg);
        }
    }

    public static void SafePostEvent<T1, T2>(this Action<T1, T2> action, T1 arg1, T2 arg2)
    {
        if (action != null)
        {
            action(arg1, arg2);
        }
    }

    /// <summary>
    /// Reads a table cell of groups such as "1;2000|2;800" into [[1, 2000], [2, 800]]; an empty
    /// cell gives no groups.
    /// </summary>
    public static List<List<int>> GetListFromString(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return new List<List<int>>();
        }

        return text.Split('|').Select(group => group.Split(';').Select(int.Parse).ToList()).ToList();
    }

    /// <summary>
    /// Reads "key;value|key;value" into a map; a later pair with the same key wins.
    /// </summary>
    public static Dictionary<int, int> GetMapFromString(string text)
    {
        Dictionary<int, int> map = new Dictionary<int, int>();
        foreach (List<int> pair in GetListFromString(text))
        {
            map[pair[0]] = pair[1];
        }

        return map;
    }
}
