// Stands in for UnityEngine.GameObject: components, activity, tags, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool dontDestroy, asset;
        bool _active = true;
        public Transform transform { get; internal set; }
        /// <summary>
        /// Any string is accepted as a tag here, unlike Unity, where setting a tag that is not
        /// defined in the project throws.
        /// </summary>
        public string tag = "Untagged";
        /// <summary>
        /// Any int is stored here, unlike Unity, which logs an error and rejects a layer outside 0
        /// to 31.
        /// </summary>
        public int layer;
        public bool isStatic;
        public GameObject gameObject => this;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            var rt = components.FirstOrDefault(t => typeof(Transform).IsAssignableFrom(t));
            Engine.Attach(this, (Component)Activator.CreateInstance(rt ?? typeof(Transform)));
            foreach (var t in components) if (t != rt) AddComponent(t);
        }
        internal GameObject(bool bare) { }

        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform?.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsAsset => transform.root.gameObject.asset;
        public void SetActive(bool value)
        {
            if (_active == value) return;
            Engine.ChangeActivity(this, () => _active = value);
        }
        internal void SetActiveRaw(bool v) => _active = v;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(transform)) return transform;
                var old = transform;
                var rt = (Transform)Activator.CreateInstance(type);
                components[0] = rt; rt.go = this; transform = rt;
                rt.TakeOver(old);
                return rt;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 }) if (req != null && GetComponent(req) == null) AddComponent(req);
            var c = (Component)Activator.CreateInstance(type, true);
            Engine.FillSerialized(c);
            Engine.Attach(this, c);
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && c) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && c) return c; return null; }
        public Component GetComponent(string type) { foreach (var c in components) if (c.GetType().Name == type && c) return c; return null; }
        public T[] GetComponents<T>() => components.Where(c => c).OfType<T>().ToArray();
        // As Unity does, the object itself is searched even when inactive (pooled popups write their Text while hidden).
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponents<T>().Concat(GetComponentsInChildren<T>(includeInactive)).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }
        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var ch in transform.children.ToArray()) foreach (var g in ch.gameObject.Tree(includeInactive)) yield return g;
        }

        public bool CompareTag(string t) => tag == t;
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.TrimStart('/').Split('/', 2);
                foreach (var g in Engine.Live()) if (g.transform.parent == null && g.name == parts[0] && g.activeInHierarchy) { var t = g.transform.Find(parts[1]); if (t && t.gameObject.activeInHierarchy) return t.gameObject; }
                return null;
            }
            return Engine.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject FindWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    }
}
