using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Reads a config table, a JSON array of rows in Resources/Config/&lt;name&gt;, into a map keyed by the
/// row's id (or by row order when no key is given). The Ref classes call it from their static
/// cacheMap initialiser, so a table loads on first use and no start order is needed.
/// </summary>
public static class RefLoader
{
    public static Dictionary<int, T> Load<T>(string name, Func<T, int> key = null)
    {
        var map = new Dictionary<int, T>();
        var asset = Resources.Load<TextAsset>("Config/" + name);
        if (asset == null)
        {
            Debug.LogError("Config table missing: " + name);
            return map;
        }
        var rows = JsonConvert.DeserializeObject<List<T>>(asset.text);
        // Rows keep file order, which callers rely on (facility pages, refit index, spin slices).
        for (int i = 0; i < rows.Count; i++)
        {
            map.Add(key == null ? i : key(rows[i]), rows[i]);
        }
        return map;
    }
}
