// Stand-in for UnityEngine.Resources and TextAsset (Unity engine, not on this machine): views and text
// read from the Resources/ folder beside the program; art is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> cache = new Dictionary<(Type, string), Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>GameObject: path.prefab through the view loader (an asset, not in the scene); TextAsset:
        /// path.json (the config tables); both null when missing. Any other type: a placeholder, never null.
        /// The same path gives the same object.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (cache.TryGetValue((typeof(T), path), out Object o)) return (T)o;
            string file = Path.Combine(Root, path);
            if (typeof(T) == typeof(GameObject)) o = File.Exists(file + ".prefab") ? ViewLoader.Load(file + ".prefab") : null;
            else if (typeof(T) == typeof(TextAsset))
                o = File.Exists(file + ".json") ? new TextAsset(File.ReadAllText(file + ".json")) { name = Path.GetFileName(path) } : null;
            else
            {
                o = (Object)Activator.CreateInstance(typeof(T));
                o.name = Path.GetFileName(path);
            }
            if (o != null) cache[(typeof(T), path)] = o;
            return (T)o;
        }
    }
}
