using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Language table: Resources/Config/RefLanguage.json maps each key to its English text. An unknown
/// key gives the key itself.
/// </summary>
public class RefLanguage
{
    static Dictionary<string, string> textMap = Load();

    static Dictionary<string, string> Load()
    {
        var asset = Resources.Load<TextAsset>("Config/RefLanguage");
        if (asset == null)
        {
            Debug.LogError("Config table missing: RefLanguage");
            return new Dictionary<string, string>();
        }
        return JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.text);
    }

    public static string GetValue(string key)
    {
        if (key != null && textMap.TryGetValue(key, out var value))
        {
            return value;
        }
        return key;
    }
}
