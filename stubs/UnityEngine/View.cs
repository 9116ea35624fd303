// Stand-in for a prefab's serialized content: the plain view file (Resources/<prefab path>.view) naming what the code reads.
//
// One statement a line, '#' starts a comment. Lines before any [section] are about the prefab's root object;
// "[a/b]" starts the section of the object at that path below the root (created with the prefab).
//   field = value        a serialized field (or settable property) of the object's components; "a.b" reaches
//                        into a [Serializable] field. Values: an object path below the root ("." is the root),
//                        "@Some/Prefab" for another prefab, "none" for nothing, "[x, y]" for an array or list,
//                        "{a = 1, b = x}" for an instance of a [Serializable] class, or a plain value (number, text,
//                        true/false, enum name, "x y z" vector); an element of a list of a [Serializable] class
//                        given as a path is an instance whose objects' blanks go under that path.
//   @add = A, B          components the object carries
//   @position = x y z    its local position; @rotation = x y z (Euler angles); @scale = x y z; @active = false
//   @blank = false       the object carries only what is given it (a blank one takes on any component asked of it)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class View
    {
        static readonly Dictionary<string, View> loaded = new Dictionary<string, View>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        readonly string resourcePath;
        internal readonly List<string> sectionOrder = new List<string>();
        internal readonly Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();

        View(string resourcePath) { this.resourcePath = resourcePath; }

        /// <summary>The view shipped for a prefab path, or null when there is none.</summary>
        internal static View For(string resourcePath)
        {
            string key = resourcePath.ToLowerInvariant();
            View view;
            if (loaded.TryGetValue(key, out view)) return view;
            string file = Resources.FindFile(resourcePath, ".view");
            if (file != null) view = Parse(resourcePath, File.ReadAllLines(file));
            loaded[key] = view;
            return view;
        }

        internal static void ClearCache() { loaded.Clear(); }

        static View Parse(string resourcePath, string[] lines)
        {
            var view = new View(resourcePath);
            Dictionary<string, string> section = view.Section("");
            for (int i = 0; i < lines.Length; i++)
            {
                string line = lines[i];
                int hash = line.IndexOf('#');
                if (hash >= 0) line = line.Substring(0, hash);
                line = line.Trim();
                if (line.Length == 0) continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = view.Section(line.Substring(1, line.Length - 2).Trim().Trim('/'));
                    continue;
                }
                int eq = line.IndexOf('=');
                if (eq <= 0) throw new FormatException(resourcePath + ".view:" + (i + 1) + ": expected 'name = value'");
                section[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
            }
            return view;
        }

        Dictionary<string, string> Section(string path)
        {
            Dictionary<string, string> s;
            if (!sections.TryGetValue(path, out s))
            {
                sections[path] = s = new Dictionary<string, string>();
                sectionOrder.Add(path);
            }
            return s;
        }

        /// <summary>Builds the objects the view names below a new template root, with their components.</summary>
        internal void Build(GameObject root)
        {
            root.view = this;
            foreach (string path in sectionOrder)
            {
                Dictionary<string, string> s = sections[path];
                GameObject go = ObjectAt(root, path);
                string value;
                if (s.TryGetValue("@position", out value)) go.transform.localPosition = (Vector3)Parse(value, typeof(Vector3));
                if (s.TryGetValue("@scale", out value)) go.transform.localScale = (Vector3)Parse(value, typeof(Vector3));
                if (s.TryGetValue("@rotation", out value)) go.transform.localEulerAngles = (Vector3)Parse(value, typeof(Vector3));
                if (s.TryGetValue("@active", out value)) go.activeSelfValue = (bool)Parse(value, typeof(bool));
                if (s.TryGetValue("@blank", out value)) go.isBlank = (bool)Parse(value, typeof(bool));
            }
            foreach (string path in sectionOrder)
            {
                string list;
                if (!sections[path].TryGetValue("@add", out list)) continue;
                GameObject go = ObjectAt(root, path);
                foreach (string typeName in list.Split(','))
                {
                    if (typeName.Trim().Length == 0) continue;
                    Type type = FindType(typeName.Trim());
                    if (go.components.Find(c => !c.destroyed && type.IsInstanceOfType(c)) == null) Resources.AddBlankComponent(go, type);
                }
            }
        }

        /// <summary>Sets what the view names on a blank asset that isn't a prefab (a texture's size, ...).</summary>
        internal void ApplyTo(Object asset)
        {
            new Place { view = this, section = sections[""] }.Apply(asset, "");
        }

        /// <summary>The object at a path below the root, made (blank) where it is missing.</summary>
        internal static GameObject ObjectAt(GameObject root, string path)
        {
            Transform t = root.transform;
            if (path.Length == 0 || path == ".") return root;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.Find(part);
                if (next == null)
                {
                    var child = new GameObject(part);
                    child.isBlank = true;
                    child.transform.Attach(t);
                    next = child.transform;
                }
                t = next;
            }
            return t.gameObject;
        }

        static Type FindType(string name)
        {
            Type type;
            if (types.TryGetValue(name, out type)) return type;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = a.GetType(name) ?? a.GetType("UnityEngine." + name);
                if (type != null) break;
            }
            if (type == null) throw new TypeLoadException("view: no component type " + name);
            return types[name] = type;
        }

        /// <summary>Where an object stands in a view: the nearest view root above it and the path below that root.</summary>
        internal struct Place
        {
            internal View view;
            internal GameObject root;
            internal Dictionary<string, string> section;

            internal static Place Of(GameObject go)
            {
                string path = "";
                for (Transform t = go.transform; t != null; t = t.parentTransform)
                {
                    View v = t.gameObject.view;
                    if (v != null)
                    {
                        Dictionary<string, string> s;
                        v.sections.TryGetValue(path, out s);
                        return new Place { view = v, root = t.gameObject, section = s };
                    }
                    path = path.Length == 0 ? t.gameObject.name : t.gameObject.name + "/" + path;
                }
                return new Place();
            }

            internal bool Has(string field) { return section != null && section.ContainsKey(field); }

            /// <summary>Sets every member the section names on the target (its dotted prefix stripped).</summary>
            internal void Apply(object target, string prefix)
            {
                if (section == null) return;
                foreach (KeyValuePair<string, string> entry in section)
                {
                    if (entry.Key.StartsWith("@") || !entry.Key.StartsWith(prefix)) continue;
                    string name = entry.Key.Substring(prefix.Length);
                    if (name.IndexOf('.') >= 0) continue;
                    for (Type t = target.GetType(); t != null; t = t.BaseType)
                    {
                        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                        FieldInfo f = t.GetField(name, flags);
                        if (f != null) { f.SetValue(target, Value(entry.Value, f.FieldType)); break; }
                        PropertyInfo p = t.GetProperty(name, flags);
                        if (p != null && p.CanWrite) { p.SetValue(target, Value(entry.Value, p.PropertyType)); break; }
                    }
                }
            }

            object Value(string text, Type type)
            {
                if (text == "none") return null;
                if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                    List<string> parts = Split(text.Substring(1, text.Length - 2));
                    IList list = type.IsArray ? (IList)Array.CreateInstance(element, parts.Count) : (IList)Activator.CreateInstance(type);
                    for (int i = 0; i < parts.Count; i++)
                    {
                        object item = Value(parts[i].Trim(), element);
                        if (type.IsArray) list[i] = item; else list.Add(item);
                    }
                    return list;
                }
                if (text.StartsWith("{") && text.EndsWith("}"))
                {
                    // An instance of a [Serializable] class, its fields given as "{a = 1, b = x}".
                    object instance = Object.CreateBlank(type);
                    var fields = new Dictionary<string, string>();
                    foreach (string pair in Split(text.Substring(1, text.Length - 2)))
                        fields[pair.Substring(0, pair.IndexOf('=')).Trim()] = pair.Substring(pair.IndexOf('=') + 1).Trim();
                    new Place { view = view, root = root, section = fields }.Apply(instance, "");
                    return instance;
                }
                if (Resources.IsSerializableClass(type)) return Resources.SerializedAt(type, root, text);
                if (!typeof(Object).IsAssignableFrom(type)) return Parse(text, type);
                if (text.StartsWith("@")) return Resources.Load(text.Substring(1), type);
                GameObject go = ObjectAt(root, text);
                if (type == typeof(GameObject) || type == typeof(Object)) return go;
                if (type == typeof(Transform)) return go.transform;
                return go.components.Find(c => !c.destroyed && type.IsInstanceOfType(c)) ?? Resources.AddBlankComponent(go, type);
            }
        }

        // The comma-separated parts of a list, leaving commas inside braces and brackets alone.
        static List<string> Split(string text)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= text.Length; i++)
            {
                if (i < text.Length && (text[i] == '{' || text[i] == '[')) depth++;
                else if (i < text.Length && (text[i] == '}' || text[i] == ']')) depth--;
                else if (i == text.Length || (text[i] == ',' && depth == 0))
                {
                    string part = text.Substring(start, i - start).Trim();
                    if (part.Length > 0) parts.Add(part);
                    start = i + 1;
                }
            }
            return parts;
        }

        static object Parse(string text, Type type)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            if (type == typeof(string)) return text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text;
            if (type.IsEnum) return Enum.Parse(type, text);
            string[] n = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (type == typeof(Vector3)) return new Vector3(float.Parse(n[0], c), float.Parse(n[1], c), float.Parse(n[2], c));
            if (type == typeof(Vector2)) return new Vector2(float.Parse(n[0], c), float.Parse(n[1], c));
            if (type == typeof(Color)) return new Color(float.Parse(n[0], c), float.Parse(n[1], c), float.Parse(n[2], c), n.Length > 3 ? float.Parse(n[3], c) : 1f);
            return Convert.ChangeType(text, type, c);
        }
    }
}
