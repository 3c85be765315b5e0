using System;

/// <summary>
/// The game's texts in the player's language, read through GetValueFunc, which the table
/// loading sets.
/// </summary>
public static class LangUtil
{
    public static Func<string, string> GetValueFunc;

    /// <summary>
    /// The text for the key, with the arguments put in its {0}, {1}, ... places.
    /// </summary>
    public static string GetString(this string key, params object[] args)
    {
        var text = GetValueFunc(key);
        return args.Length == 0 ? text : string.Format(text, args);
    }
}
