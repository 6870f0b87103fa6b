using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The texts shown to the user, one "key=text" a line in the language file Resources/Language.txt.
/// </summary>
public static class Language
{
    private static Dictionary<string, string> texts;

    public static string Get(string key)
    {
        texts ??= Resources.Load<TextAsset>("Language").text.Split('\n').Select(line => line.Split('=', 2)).Where(pair => pair.Length == 2).ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim());
        return texts.TryGetValue(key, out string text) ? text : key;
    }
}
