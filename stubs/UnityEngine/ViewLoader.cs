// Part of the Unity engine stand-in (Unity is not on this machine): reads a view (what a prefab held) from
// its text notation into a GameObject tree kept outside the scene, as a loaded prefab asset.
//
// Notation: one object a line, two spaces of indent a level, the first line is the root.
//   Name[ : Comp Comp(field=value; field=value) ...][ attr ...]
// - Name may be quoted ("Main Camera"). Lines starting with # are comments; blank lines are skipped.
// - A component is a type's simple name, searched in the loaded assemblies: the game's first,
//   then UnityEngine.*, then the others. A type the object already has (e.g. added by RequireComponent)
//   is not added twice; its fields are set.
// - Attributes: inactive | pos=x,y,z | rot=x,y,z (euler) | scale=x,y,z | tag=T | layer=L (a layer name)
//   | size=w,h (RectTransform.sizeDelta). pos sets the local position (for a RectTransform, x,y are its
//   anchored position).
// - An object is a RectTransform if it lists RectTransform or a UnityEngine.UI / EventSystems component, or
//   its parent is one.
// - Field values, by the field's type: bool and other primitives, enum member name, Vector2/Vector3 "x,y"/
//   "x,y,z", Color "#RRGGBB", GameObject/Component: the path of an object in this file relative to the root
//   (a component type takes that object's component), List<T>: items separated by "|", UnityEvent (e.g.
//   Button.onClick): persistent calls "Component.Method" on the object itself, separated by "|". The field is
//   an instance field (any visibility, base classes too), else a property (settable, or an event's getter).
// Mistakes are reported with Debug.LogError("file:line: ...") and the rest of the view still loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class ViewLoader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static GameObject Load(string file)
        {
            string[] lines = File.ReadAllLines(file);
            var stack = new List<GameObject>();
            var fields = new List<(Component c, string field, string value, int line)>();
            GameObject root = null;
            for (int i = 0; i < lines.Length; i++)
            {
                string text = lines[i].Trim();
                if (text == "" || text.StartsWith("#")) continue;
                void Error(string msg) => Debug.LogError(file + ":" + (i + 1) + ": " + msg);
                int depth = (lines[i].Length - lines[i].TrimStart(' ').Length) / 2;
                if (root != null && depth == 0 || depth > stack.Count) { Error("bad indent"); continue; }

                int p = text[0] == '"' ? text.IndexOf('"', 1) + 1 : text.IndexOfAny(new[] { ' ', ':' });
                if (p <= 0) p = text.Length;
                string name = text.Substring(0, p).Trim('"'), rest = text.Substring(p).Trim();
                if (rest.StartsWith(":")) rest = rest.Substring(1);
                List<string> tokens = Split(rest, ' ');

                var go = new GameObject(name, false);
                stack.RemoveRange(depth, stack.Count - depth);
                if (depth > 0) go.transform.Place(stack[depth - 1].transform, false);
                else root = go;
                stack.Add(go);

                var comps = new List<(Type type, string args)>();
                var attrs = new List<string>();
                foreach (string tok in tokens)
                {
                    int eq = tok.IndexOf('='), par = tok.IndexOf('(');
                    if (tok == "inactive" || eq >= 0 && (par < 0 || eq < par)) { attrs.Add(tok); continue; }
                    string tname = par < 0 ? tok : tok.Substring(0, par);
                    Type t = FindType(tname);
                    if (t == null) Error("unknown component " + tname);
                    else comps.Add((t, par < 0 ? "" : tok.Substring(par + 1, tok.Length - par - 2)));
                }
                bool rect = go.transform.parentT is RectTransform || comps.Any(c => c.type == typeof(RectTransform)
                    || c.type.Namespace == "UnityEngine.UI" || c.type.Namespace == "UnityEngine.EventSystems");
                if (rect) go.AddComponent(typeof(RectTransform));
                foreach ((Type type, string args) in comps)
                {
                    Component c = go.comps.FirstOrDefault(x => x.GetType() == type) ?? go.AddComponent(type);
                    foreach (string a in Split(args, ';'))
                    {
                        int eq = a.IndexOf('=');
                        if (eq < 0) Error("expected field=value: " + a);
                        else fields.Add((c, a.Substring(0, eq).Trim(), a.Substring(eq + 1).Trim(), i + 1));
                    }
                }
                foreach (string a in attrs)
                {
                    string key = a.Split('=')[0], v = a.Substring(key.Length).TrimStart('=');
                    try
                    {
                        switch (key)
                        {
                            case "inactive": go.active = false; break;
                            case "pos": go.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null); break;
                            case "rot": go.transform.localEulerAngles = (Vector3)Convert(v, typeof(Vector3), null); break;
                            case "scale": go.transform.localScale = (Vector3)Convert(v, typeof(Vector3), null); break;
                            case "tag": go.tag = v; break;
                            case "layer": go.layer = LayerMask.NameToLayer(v) is int l && l >= 0 ? l : throw new FormatException("unknown layer " + v); break;
                            case "size": ((RectTransform)go.transform).sizeDelta = (Vector2)Convert(v, typeof(Vector2), null); break;
                            default: Error("unknown attribute " + a); break;
                        }
                    }
                    catch (Exception e) { Error(a + ": " + e.Message); }
                }
            }
            foreach ((Component c, string field, string value, int line) in fields)
            {
                try { Assign(c, field, value, root); }
                catch (Exception e) { Debug.LogError(file + ":" + line + ": " + c.GetType().Name + "." + field + ": " + e.Message); }
            }
            return root;
        }

        /// <summary>Splits on sep outside parentheses.</summary>
        static List<string> Split(string s, char sep)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= s.Length; i++)
            {
                char ch = i < s.Length ? s[i] : sep;
                if (ch == '(') depth++;
                else if (ch == ')') depth--;
                else if (depth == 0 && ch == sep)
                {
                    string part = s.Substring(start, i - start).Trim();
                    if (part != "") parts.Add(part);
                    start = i + 1;
                }
            }
            return parts;
        }

        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            found = World.Assemblies.SelectMany(a =>
                {
                    try { return a.GetTypes(); }
                    catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
                })
                .Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && t.Name == name)
                .OrderBy(t => t.Namespace == null ? 0 : t.Namespace.StartsWith("UnityEngine") ? 1 : 2).FirstOrDefault();
            if (found != null) types[name] = found;
            return found;
        }

        static void Assign(Component c, string name, string value, GameObject root)
        {
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, Members);
                if (f != null) { f.SetValue(c, Convert(value, f.FieldType, root)); return; }
            }
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, Members);
                if (p?.GetValue(c) is Events.UnityEventBase ev)
                {
                    foreach (string call in value.Split('|'))
                    {
                        int dot = call.LastIndexOf('.');
                        Component target = c.gameObject.GetComponent(FindType(call.Substring(0, dot)));
                        ev.persistentCalls.Add((target ?? throw new ArgumentException("no target " + call), call.Substring(dot + 1)));
                    }
                    return;
                }
                if (p?.SetMethod != null) { p.SetValue(c, Convert(value, p.PropertyType, root)); return; }
            }
            throw new MissingFieldException("no such field or settable property");
        }

        static object Convert(string v, Type t, GameObject root)
        {
            CultureInfo inv = CultureInfo.InvariantCulture;
            if (t.IsEnum) return Enum.Parse(t, v);
            if (t.IsPrimitive) return System.Convert.ChangeType(v, t, inv);
            float[] Floats() => v.Split(',').Select(s => float.Parse(s, inv)).ToArray();
            if (t == typeof(Vector2)) { float[] f = Floats(); return new Vector2(f[0], f[1]); }
            if (t == typeof(Vector3)) { float[] f = Floats(); return new Vector3(f[0], f[1], f[2]); }
            if (t == typeof(Color))
            {
                float H(int i) => System.Convert.ToInt32(v.Substring(i, 2), 16) / 255f;
                return new Color(H(1), H(3), H(5), 1);
            }
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                Transform tr = root.transform.Find(v);
                if (tr is null) throw new ArgumentException("no object at path " + v);
                if (t == typeof(GameObject)) return tr.gameObject;
                return tr.gameObject.GetComponent(t) ?? throw new ArgumentException(v + " has no " + t.Name);
            }
            if (!t.IsGenericType || t.GetGenericTypeDefinition() != typeof(List<>)) throw new NotSupportedException("cannot read a " + t.Name);
            var list = (IList)Activator.CreateInstance(t);
            foreach (string s in v.Split('|')) list.Add(Convert(s.Trim(), t.GetGenericArguments()[0], root));
            return list;
        }
    }
}
