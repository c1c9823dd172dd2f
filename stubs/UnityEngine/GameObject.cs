// Stand-in for Unity's UnityEngine.GameObject: components, hierarchy activation (Awake/OnEnable/OnDisable sent
// as the object enters or leaves the active scene), Find by name or path, tags, layers and messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> scene_ = new List<GameObject>();
        internal readonly List<Component> components_ = new List<Component>();
        internal bool active_ = true, in_scene_, keep_;
        readonly Transform transform_;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool scene)
        {
            this.name = name;
            transform_ = (Transform)Attach(typeof(Transform));
            if (scene) Enter();
        }

        public Transform transform { get { return transform_; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the tag
        /// manager.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public bool activeSelf { get { return active_; } }
        public bool activeInHierarchy { get { return active_ && (transform_.parent_ == null || transform_.parent_.gameObject.activeInHierarchy); } }
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            active_ = value;
            if (in_scene_ && was != activeInHierarchy) Propagate();
        }

        // Sends Awake/OnEnable or OnDisable down the part of the tree whose activeInHierarchy just changed.
        internal void Propagate()
        {
            foreach (Component c in components_.ToArray())
                if (activeInHierarchy) c.Wake(); else c.Refresh();
            foreach (Transform child in transform_.children_.ToArray())
                if (child.gameObject.active_) child.gameObject.Propagate();
        }

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform_.children_.ToArray())
                foreach (GameObject go in child.gameObject.Tree(includeInactive)) yield return go;
        }

        // Makes this tree part of the scene: it gets messages from now on.
        internal void Enter()
        {
            foreach (GameObject go in Tree(true)) { go.in_scene_ = true; scene_.Add(go); }
            if (activeInHierarchy) Propagate();
        }

        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, false) { tag = tag, layer = layer, active_ = active_ };
            map[this] = copy;
            map[transform_] = copy.transform_;
            copy.transform_.SetParent(parent, false);
            copy.transform_.localPosition = transform_.localPosition;
            copy.transform_.localRotation = transform_.localRotation;
            copy.transform_.localScale = transform_.localScale;
            foreach (Component c in components_)
                if (!(c is Transform))
                {
                    Component k = copy.Attach(c.GetType());
                    if (c is Behaviour) ((Behaviour)k).enabled_ = ((Behaviour)c).enabled_;
                    map[c] = k;
                }
            foreach (Transform child in transform_.children_) child.gameObject.CopyTree(copy.transform_, map);
            return copy;
        }

        internal override void Die()
        {
            List<Component> all = Tree(true).SelectMany(g => g.components_).ToList();
            all.ForEach(c => c.dying_ = true);
            all.ForEach(c => c.Refresh());
            all.ForEach(c => { if (c.awoken_) c.Send("OnDestroy"); c.destroyed_ = true; });
            foreach (GameObject go in Tree(true).ToList()) { go.destroyed_ = true; go.in_scene_ = false; scene_.Remove(go); }
            transform_.SetParent(null, false);
        }

        internal Component Attach(Type type)
        {
            var c = (Component)New(type);
            FillSerialized(c, 0);
            c.gameObject_ = this;
            components_.Add(c);
            return c;
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            Component c = Attach(componentType);
            if (in_scene_ && activeInHierarchy) c.Wake();
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className) { return AddComponent(FindType(className, typeof(Component))); }

        public Component GetComponent(Type type) { return components_.FirstOrDefault(type.IsInstanceOfType); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component[] GetComponents(Type type) { return components_.Where(type.IsInstanceOfType).ToArray(); }
        public T[] GetComponents<T>() { return components_.OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Tree(includeInactive).SelectMany(g => g.components_.OfType<T>()).ToArray();
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (Component c in components_.ToArray()) received |= c.Send(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            foreach (GameObject go in Tree(false).ToList()) go.SendMessage(methodName, parameter, options);
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Split('/');
            return scene_.FirstOrDefault(go => go.activeInHierarchy && Matches(go.transform_, parts, parts.Length - 1));
        }
        static bool Matches(Transform t, string[] parts, int i)
        {
            if (i < 0) return true;
            if (i == 0 && parts[0] == "") return t == null;
            return t != null && t.name == parts[i] && Matches(t.parent_, parts, i - 1);
        }
        /// <summary>
        /// A tag that no object has gives null here, unlike Unity, which throws when the tag is not
        /// defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return scene_.FirstOrDefault(go => go.activeInHierarchy && go.tag == tag); }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Only a MeshFilter and a MeshRenderer are added here; Unity also assigns the
            // primitive's mesh and adds a collider.
            var go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>();
            go.AddComponent<MeshRenderer>();
            return go;
        }
    }
}
