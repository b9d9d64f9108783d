// Stand-in for UnityEngine.Resources and TextAsset (Unity engine, not on this machine): views and text
// read from the Resources/ folder beside the program; art is a blank placeholder named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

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
        /// path.json/.txt/.bytes; both null when missing. Any other type: a placeholder, never null.
        /// The same path gives the same object.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (cache.TryGetValue((typeof(T), path), out Object o)) return (T)o;
            string file = Path.Combine(Root, path);
            if (typeof(T) == typeof(GameObject)) o = File.Exists(file + ".prefab") ? ViewLoader.Load(file + ".prefab") : null;
            else if (typeof(T) == typeof(TextAsset))
            {
                string f = new[] { ".json", ".txt", ".bytes" }.Select(e => file + e).FirstOrDefault(File.Exists);
                o = f == null ? null : new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
            }
            else o = Placeholder(typeof(T), Path.GetFileName(path));
            if (o != null) cache[(typeof(T), path)] = o;
            return (T)o;
        }

        internal static Object Placeholder(Type t, string name)
        {
            var o = (Object)Activator.CreateInstance(t);
            o.name = name;
            return o;
        }
    }
}
