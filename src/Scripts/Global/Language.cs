/*
 * Looks up the game's texts in the language saved in PlayerPrefs. All tables are loaded once, from
 * a JSON resource, on first use. An unknown saved code falls back to English.
 */
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

// Texts of the game in the player's language; tables in Resources/Languages.json ({"en": {key: text}, "pl": {...}}).
public static class Language
{
    private const string PLAYERPREFS_KEY = "language";
    private const string DEFAULT_LANGUAGE = "en";
    private const string RESOURCE_PATH = "Languages";

    private static Dictionary<string, Dictionary<string, string>> _tables;

    private static Dictionary<string, Dictionary<string, string>> Tables
    {
        get
        {
            if (_tables == null)
            {
                _tables = LoadTables();
            }
            return _tables;
        }
    }

    private static string CurrentLanguage
    {
        get
        {
            string code = PlayerPrefs.GetString(PLAYERPREFS_KEY, DEFAULT_LANGUAGE);
            return Tables.ContainsKey(code) ? code : DEFAULT_LANGUAGE;
        }
    }

    public static string Get(string key)
    {
        string text;
        // A missing key returns the key itself, not the English text. When the saved code has no
        // table, the "en" table must exist or the lookup throws.
        return Tables[CurrentLanguage].TryGetValue(key, out text) ? text : key;
    }

    public static void SwitchLanguage(string code)
    {
        // Any code is saved, even one with no table; in that case Get keeps using English.
        PlayerPrefs.SetString(PLAYERPREFS_KEY, code);
    }

    private static Dictionary<string, Dictionary<string, string>> LoadTables()
    {
        return JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(Resources.Load<TextAsset>(RESOURCE_PATH).text);
    }
}
