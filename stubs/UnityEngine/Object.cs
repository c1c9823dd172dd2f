// Stand-in for Unity's UnityEngine.Object: identity, "destroyed equals null", Instantiate as a deep copy of
// the object tree (serialized fields copied, references into the tree pointed at the copies), Destroy at frame end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static int last_id_;
        static readonly List<KeyValuePair<Object, float>> doomed_ = new List<KeyValuePair<Object, float>>();
        static readonly Type[] core_ = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };
        static readonly Dictionary<string, Type> types_ = new Dictionary<string, Type>();
        readonly int id_ = ++last_id_;
        string name_ = "";
        internal bool destroyed_;

        public virtual string name { get { return name_; } set { name_ = value; } }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() { return id_; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed_; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed_; }
        public override int GetHashCode() { return id_; }

        /// <summary>
        /// A null original fails later, when GetType is called on it, with NullReferenceException;
        /// Unity throws ArgumentException for a null original.
        /// </summary>
        public static Object Instantiate(Object original) { return Copy(original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Copy(original, t => { t.position = position; t.rotation = rotation; });
        }

        static Object Copy(Object original, Action<Transform> place)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (go == null)
            {
                Object o = (Object)New(original.GetType());
                CopyFields(original, o, map);
                o.name = original.name + "(Clone)";
                return o;
            }
            GameObject root = go.CopyTree(null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
            root.name = go.name + "(Clone)";
            if (place != null) place(root.transform);
            root.Enter();
            return map[original];
        }

        // Unity copies public and [SerializeField] fields of serializable types; the engine's own classes
        // (this assembly) keep their whole state.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(object) && !core_.Contains(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(All))
                    if (Serialized(f, engine)) f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
        }

        static bool Serialized(FieldInfo f, bool engine)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute))
                && (engine || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType));
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            // Any value type counts here, and arrays or lists of arrays or lists pass by
            // recursion; Unity serializes a custom struct only with [Serializable] and skips
            // nested arrays and lists.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || t.IsDefined(typeof(SerializableAttribute), false) && t.IsClass && !t.IsAbstract && t != typeof(object) && !typeof(Delegate).IsAssignableFrom(t);
        }

        // Unity's serializer leaves no serialized string, array, list or serializable-class field of a script null.
        internal static void FillSerialized(object o, int depth)
        {
            if (depth > 6) return;
            for (Type t = o.GetType(); t != typeof(object) && !core_.Contains(t) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(All))
                {
                    Type ft = f.FieldType;
                    if (f.GetValue(o) != null || !Serialized(f, false) || typeof(Object).IsAssignableFrom(ft)) continue;
                    object v = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : New(ft);
                    if (!ft.IsArray && !ft.IsGenericType && ft != typeof(string)) FillSerialized(v, depth + 1);
                    f.SetValue(o, v);
                }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            Object o;
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if ((o = v as Object) != null) return map.TryGetValue(o, out o) ? o : v;
            if (v is Array)
            {
                var a = (Array)v;
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            if (v is IList && v.GetType().IsGenericType)
            {
                var n = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in (IList)v) n.Add(CopyValue(e, map));
                return n;
            }
            if (v is IDictionary)
            {
                var n = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry e in (IDictionary)v) n[e.Key] = CopyValue(e.Value, map);
                return n;
            }
            if (!Serializable(v.GetType())) return v;
            object c = New(v.GetType());
            CopyFields(v, c, map);
            return c;
        }

        internal static object New(Type t)
        {
            return t.GetConstructor(All & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // A type by simple or full name, from this assembly and the loaded ones built on it (the game's).
        internal static Type FindType(string name, Type baseType)
        {
            Type found;
            if (!types_.TryGetValue(name, out found))
            {
                found = AppDomain.CurrentDomain.GetAssemblies()
                    .Where(a => a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == typeof(Object).Assembly.GetName().Name))
                    .SelectMany(a => a.GetTypes()).FirstOrDefault(t => (t.Name == name || t.FullName == name) && baseType.IsAssignableFrom(t) && !t.IsAbstract);
                if (found == null) throw new TypeLoadException("No " + baseType.Name + " type named " + name);
                types_[name] = found;
            }
            return found;
        }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { if (obj) doomed_.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj) { if (obj) obj.Die(); }
        internal virtual void Die() { destroyed_ = true; }
        internal static void DestroyDoomed()
        {
            foreach (var d in doomed_.ToList())
                if (d.Value <= Time.time)
                {
                    doomed_.Remove(d);
                    if (d.Key) d.Key.Die();
                }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.keep_ = true;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in GameObject.scene_.Where(g => g.activeInHierarchy))
            {
                if (type.IsInstanceOfType(go)) found.Add(go);
                found.AddRange(go.components_.Where(type.IsInstanceOfType));
            }
            return found.ToArray();
        }
    }
}
