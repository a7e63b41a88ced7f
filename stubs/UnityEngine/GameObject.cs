// Stand-in for the Unity engine: GameObject (components, activation, tags, messages, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true, dontDestroy, prefabRoot;
        internal long activatedStamp;
        public string tag = "Untagged";
        public int layer;
        public bool isStatic;

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            activatedStamp = ++Runtime.stamp;
            Runtime.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => activeSelfField;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentField)
                    if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }
        internal bool IsPrefab => transform.root.gameObject.prefabRoot;
        internal bool IsLive => !destroyed && activeInHierarchy && !IsPrefab;

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed) return;
            activeSelfField = value;
            if (value) foreach (Transform t in transform.Tree()) t.gameObject.activatedStamp = ++Runtime.stamp;
            Runtime.SyncTree(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour mb) Runtime.behaviours.Add(mb);
            if (c is Collider col) Runtime.colliders.Add(col);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(rc.type) == null) AddComponent(rc.type);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour mb) Runtime.Sync(mb);
            return c;
        }

        public Component GetComponent(Type type) => components.Find(c => !c.destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>()
        {
            foreach (Component c in components) if (!c.destroyed && c is T t) return t;
            return default(T);
        }
        public T[] GetComponents<T>() => Collect<T>(false, false).ToArray();
        public T GetComponentInChildren<T>()
        {
            List<T> l = Collect<T>(true, false);
            return l.Count > 0 ? l[0] : default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(true, includeInactive).ToArray();
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentField)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        List<T> Collect<T>(bool children, bool inactive)
        {
            var l = new List<T>();
            foreach (Transform x in children ? transform.Tree() : new List<Transform> { transform })
                if (!children || inactive || x.gameObject.activeInHierarchy)
                    foreach (Component c in x.gameObject.components) if (!c.destroyed && c is T t) l.Add(t);
            return l;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Runtime.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public static GameObject Find(string name)
        {
            // A leading slash is not stripped here, so "/Name" only matches an object literally
            // named that, whereas Unity reads it as a path from the root.
            int slash = name.IndexOf('/', 1);
            foreach (GameObject g in Runtime.objects)
            {
                if (slash < 0 && g.name == name && g.IsLive) return g;
                if (slash > 0 && g.transform.parentField == null && g.name == name.Substring(0, slash) && g.IsLive)
                {
                    Transform t = g.transform.Find(name.Substring(slash + 1));
                    if (t != null && t.gameObject.IsLive) return t.gameObject;
                }
            }
            return null;
        }
        /// <summary>
        /// A tag that no live object carries gives null here, while Unity throws when the tag is
        /// not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Runtime.objects.Find(g => g.tag == tag && g.IsLive);
    }
}
