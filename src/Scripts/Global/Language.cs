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
        if (string.IsNullOrEmpty(key))
        {
            return key;
        }

        Dictionary<string, string> table;
        string text;
        if (Tables.TryGetValue(CurrentLanguage, out table) && table.TryGetValue(key, out text))
        {
            return text;
        }
        if (Tables.TryGetValue(DEFAULT_LANGUAGE, out table) && table.TryGetValue(key, out text))
        {
            return text;
        }
        return key;
    }

    public static void SwitchLanguage(string code)
    {
        code = (code ?? string.Empty).Trim().ToLowerInvariant();
        if (!Tables.ContainsKey(code))
        {
            Debug.LogWarning("Language: unknown language code " + code);
            return;
        }
        PlayerPrefs.SetString(PLAYERPREFS_KEY, code);
    }

    private static Dictionary<string, Dictionary<string, string>> LoadTables()
    {
        var tables = new Dictionary<string, Dictionary<string, string>>();
        TextAsset asset = Resources.Load<TextAsset>(RESOURCE_PATH);
        if (asset == null)
        {
            Debug.LogError("Language: Resources/" + RESOURCE_PATH + " not found");
            return tables;
        }

        try
        {
            var parsed = JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(asset.text);
            if (parsed != null)
            {
                foreach (var pair in parsed)
                {
                    tables[pair.Key.ToLowerInvariant()] = pair.Value ?? new Dictionary<string, string>();
                }
            }
        }
        catch (JsonException e)
        {
            Debug.LogError("Language: cannot parse " + RESOURCE_PATH + ": " + e.Message);
        }
        return tables;
    }
}
