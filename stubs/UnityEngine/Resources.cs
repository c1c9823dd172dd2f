// Stand-in for Unity's UnityEngine.Resources and TextAsset: reads Host.ResourcesFolder/<path>.* — `.prefab` and
// `.asset` XML (see below), `.wav` clips, `.png` textures, `.txt/.xml/.lua/.bytes` text. Loaded assets are cached;
// a prefab is a template outside the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache_ = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (string file in Files(path))
            {
                Object asset;
                if (!cache_.TryGetValue(file, out asset) && (asset = Read(file)) != null) cache_[file] = asset;
                if (asset is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance)) asset = ((GameObject)asset).GetComponent(systemTypeInstance);
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        /// <summary>
        /// Unloads nothing and is done at once; Unity unloads unreferenced assets asynchronously,
        /// while here the cache keeps every loaded asset, so a later Load gives back the same
        /// instance.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        // Files named <path>.<extension>, matched without regard to case as Unity does.
        static IEnumerable<string> Files(string path)
        {
            string dir = Host.ResourcesFolder;
            string[] parts = path.Split('/');
            for (int i = 0; i < parts.Length - 1 && dir != null; i++)
                dir = Directory.Exists(dir) ? Directory.GetDirectories(dir).FirstOrDefault(d => Same(Path.GetFileName(d), parts[i])) : null;
            if (dir == null || !Directory.Exists(dir)) return new string[0];
            return Directory.GetFiles(dir).Where(f => Same(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1])).OrderBy(f => f);
        }
        static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

        static Object Read(string file)
        {
            Object asset;
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".prefab": return ReadPrefab(file);
                case ".asset": asset = ReadAsset(file); break;
                case ".wav": asset = AudioClip.FromWavFile(file); break;
                case ".png": asset = Texture2D.FromPngFile(file); break;
                // Unity also imports .json, .csv, .yaml, .html and .jpg files, which give null in
                // this stub, and it has no built-in importer for .lua.
                case ".txt": case ".xml": case ".lua": case ".bytes": asset = new TextAsset(File.ReadAllBytes(file)); break;
                default: return null;
            }
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset;
        }

        // <GameObject name=".." active="false" tag=".." layer=".." position="x,y,z" rotation="x,y,z" scale="x,y,z">
        // holds child GameObjects and components (any other element, its type by name); attributes set fields,
        // child elements of a component set fields of serializable classes (see Nested).
        static GameObject ReadPrefab(string file)
        {
            var links = new List<Action<GameObject>>();
            GameObject root = Build(XDocument.Load(file).Root, null, links);
            if (root.name == "") root.name = Path.GetFileNameWithoutExtension(file);
            foreach (Action<GameObject> link in links) link(root);
            return root;
        }

        static GameObject Build(XElement e, Transform parent, List<Action<GameObject>> links)
        {
            var go = new GameObject((string)e.Attribute("name") ?? "", false);
            go.transform.SetParent(parent, false);
            foreach (XAttribute a in e.Attributes())
            {
                int layer;
                switch (a.Name.LocalName)
                {
                    case "active": go.active_ = bool.Parse(a.Value); break;
                    case "tag": go.tag = a.Value; break;
                    case "layer": go.layer = int.TryParse(a.Value, out layer) ? layer : LayerMask.NameToLayer(a.Value); break;
                    case "position": go.transform.localPosition = (Vector3)Parse(typeof(Vector3), a.Value, null); break;
                    case "rotation": go.transform.localEulerAngles = (Vector3)Parse(typeof(Vector3), a.Value, null); break;
                    case "scale": go.transform.localScale = (Vector3)Parse(typeof(Vector3), a.Value, null); break;
                }
            }
            foreach (XElement c in e.Elements())
            {
                if (c.Name.LocalName == "GameObject") { Build(c, go.transform, links); continue; }
                Component component = c.Name.LocalName == "Transform" ? go.transform : go.AddComponent(Object.FindType(c.Name.LocalName, typeof(Component)));
                links.Add(root => Assign(component, c, root));
            }
            return go;
        }

        // <TypeName field="value" ... /> for a ScriptableObject or any other Object with a parameterless constructor.
        static Object ReadAsset(string file)
        {
            XElement e = XDocument.Load(file).Root;
            var asset = (Object)Object.New(Object.FindType(e.Name.LocalName, typeof(Object)));
            Assign(asset, e, null);
            return asset;
        }

        static void Assign(object target, XElement e, GameObject root)
        {
            var values = e.Attributes().Select(a => Tuple.Create(a.Name.LocalName, (Func<Type, object>)(ft => Parse(ft, a.Value, root))))
                .Concat(e.Elements().Select(c => Tuple.Create(c.Name.LocalName, (Func<Type, object>)(ft => Nested(ft, c, root)))));
            foreach (var v in values)
            {
                string name = v.Item1;
                Type t = target.GetType();
                for (; t != null; t = t.BaseType)
                {
                    FieldInfo f = t.GetField(name, Object.All);
                    PropertyInfo p = f == null ? t.GetProperty(name, Object.All) : null;
                    if (f != null) f.SetValue(target, v.Item2(f.FieldType));
                    else if (p != null && p.CanWrite) p.SetValue(target, v.Item2(p.PropertyType));
                    else continue;
                    break;
                }
                if (t == null) throw new InvalidDataException(e.Name + " has no field " + name);
            }
        }

        // A child element of a component sets a field of a serializable class: its attributes and children are the
        // object's fields; for an array or a list each child element is one item.
        static object Nested(Type t, XElement e, GameObject root)
        {
            Type item = ItemType(t);
            if (item == null) { object o = Object.New(t); Assign(o, e, root); return o; }
            return Collection(t, item, e.Elements().Select(c => Nested(item, c, root)));
        }

        // The item type of an array or List<>, else null.
        static Type ItemType(Type t)
        {
            return t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }

        static object Collection(Type t, Type item, IEnumerable<object> items)
        {
            object[] values = items.ToArray();
            Array a = Array.CreateInstance(item, values.Length);
            Array.Copy(values, a, values.Length);
            return t.IsArray ? a : Activator.CreateInstance(t, a);
        }

        static object Parse(Type t, string s, GameObject root)
        {
            Type item = ItemType(t);
            if (item != null) return Collection(t, item, s.Length == 0 ? new object[0] : s.Split(';').Select(p => Parse(item, p.Trim(), root)));
            if (typeof(Object).IsAssignableFrom(t)) return Reference(t, s, root);
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(string)) return s;
            if (t != typeof(Vector2) && t != typeof(Vector3) && t != typeof(Color) && t != typeof(Rect) && t != typeof(Quaternion))
                return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            float[] v = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
            if (t == typeof(Vector2)) return new Vector2(v[0], v[1]);
            if (t == typeof(Vector3)) return new Vector3(v[0], v[1], v[2]);
            if (t == typeof(Quaternion)) return Quaternion.Euler(v[0], v[1], v[2]);
            if (t == typeof(Color)) return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1);
            return new Rect(v[0], v[1], v[2], v[3]);
        }

        // "res:Some/Path" is a Resources asset; anything else a path inside the prefab ("" or "." the root).
        static Object Reference(Type t, string s, GameObject root)
        {
            if (s.StartsWith("res:")) return Load(s.Substring(4), t);
            Transform found = s == "" || s == "." ? root.transform : root.transform.Find(s);
            if (found == null) throw new InvalidDataException("No object " + s + " in prefab " + root.name);
            return t.IsAssignableFrom(typeof(GameObject)) ? found.gameObject : found.GetComponent(t);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] bytes_;
        /// <summary>
        /// Only this internal constructor exists here; Unity's TextAsset also has public
        /// constructors, one of them taking the text.
        /// </summary>
        internal TextAsset(byte[] bytes) { bytes_ = bytes; }
        public string text { get { return Encoding.UTF8.GetString(bytes_); } }
        public byte[] bytes { get { return bytes_; } }
    }
}
