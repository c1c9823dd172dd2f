// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: messages found by name whatever their
// access (Awake, OnEnable, Start, Update... as Host.Frame sends them) and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods_ = new Dictionary<(Type, string), MethodInfo>();
        internal GameObject gameObject_;
        internal bool awoken_, live_, started_, dying_;

        public GameObject gameObject { get { return gameObject_; } }
        public Transform transform { get { return gameObject_.transform; } }
        public override string name { get { return gameObject_.name; } set { gameObject_.name = value; } }
        public string tag { get { return gameObject_.tag; } set { gameObject_.tag = value; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public Component GetComponent(Type type) { return gameObject_.GetComponent(type); }
        public T GetComponent<T>() { return gameObject_.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject_.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject_.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject_.GetComponentsInChildren<T>(includeInactive); }

        internal virtual bool enabledSelf { get { return true; } }

        internal static MethodInfo Method(Type type, string name)
        {
            MethodInfo m;
            if (!methods_.TryGetValue((type, name), out m))
            {
                for (Type t = type; m == null && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethods(All).Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                methods_[(type, name)] = m;
            }
            return m;
        }

        // Calls the message if this component has it (a returned IEnumerator runs as a coroutine); exceptions are logged, as Unity does.
        internal bool Send(string message, object arg = null)
        {
            MethodInfo m = Method(GetType(), message);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message that returns an IEnumerator is run as a coroutine here, while Unity
                // does so only for some messages such as Start, and not for Awake or Update.
                if (r is IEnumerator && this is MonoBehaviour) ((MonoBehaviour)this).StartCoroutine((IEnumerator)r);
            }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
            return true;
        }

        internal void Wake()
        {
            if (!awoken_) { awoken_ = true; Send("Awake"); }
            Refresh();
        }

        // Sends OnEnable or OnDisable when the enabled-and-active state changed; leaving the active scene stops coroutines.
        internal void Refresh()
        {
            bool active = !dying_ && gameObject_.in_scene_ && gameObject_.activeInHierarchy;
            bool want = awoken_ && active && enabledSelf;
            if (want != live_)
            {
                live_ = want;
                Send(want ? "OnEnable" : "OnDisable");
            }
            if (!active) Coroutine.StopAll(this);
        }

        internal override void Die()
        {
            dying_ = true;
            Refresh();
            if (awoken_) Send("OnDestroy");
            destroyed_ = true;
            gameObject_.components_.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabled_ = true;
        public bool enabled { get { return enabled_; } set { enabled_ = value; Refresh(); } }
        internal override bool enabledSelf { get { return enabled_; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return new Coroutine(this, routine); }
        public void StopAllCoroutines() { Coroutine.StopAll(this); }
    }
}
