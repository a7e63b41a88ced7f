// Stand-in for the Unity engine: Object (base of engine objects), Instantiate, Destroy, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal bool destroyed;
        internal readonly int id = ++nextId;
        string objName;

        public virtual string name { get => objName; set => objName = value; }
        public override int GetHashCode() => id;
        public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.Clone(go, null);
            if (original is Component c)
            {
                var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
                Cloner.Clone(c.gameObject, map);
                return (Object)map[c];
            }
            var copy = (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Instantiate(original);
            Transform t = (o as GameObject)?.transform ?? (o as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return o;
        }
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj != null) Runtime.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g != null) g.transform.root.gameObject.dontDestroy = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in FindAll(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => new List<Object>(FindAll(typeof(T))).ConvertAll(o => (T)o).ToArray();

        static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject g in Runtime.objects)
            {
                if (!g.IsLive) continue;
                if (type.IsInstanceOfType(g)) yield return g;
                foreach (Component c in g.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    // Instantiate's deep copy: field values copied, references into the original hierarchy
    // remapped into the clone, lists, arrays, dictionaries and serializable classes copied anew.
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Type[] engineBases = { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        public static GameObject Clone(GameObject original, Dictionary<object, object> map)
        {
            map = map ?? new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var comps = new List<Component>();
            GameObject root = CloneTree(original, null, map, comps);
            root.name = original.name + "(Clone)";
            foreach (Component c in comps) CopyFields(c, map[c], map, 0);
            Runtime.SyncTree(root);
            return root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map, List<Component> comps)
        {
            var g = new GameObject(src.name) { tag = src.tag, layer = src.layer, isStatic = src.isStatic, activeSelfField = src.activeSelf };
            Transform st = src.transform, t = g.transform;
            map[src] = g;
            map[st] = t;
            t.AttachTo(parent);
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b) ((Behaviour)nc).enabledField = b.enabledField;
                g.Attach(nc);
                map[c] = nc;
                comps.Add(c);
            }
            foreach (Transform child in st.children.ToArray())
                if (!child.destroyed) CloneTree(child.gameObject, t, map, comps);
            return g;
        }

        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fs)) return fs;
            var list = new List<FieldInfo>();
            // Each instance field declared below the engine bases is copied unless marked
            // NonSerialized, private fields without SerializeField included. Unity's Instantiate
            // copies only serialized fields, so in the engine such private fields start from their
            // initializers in the clone.
            for (Type t = type; Array.IndexOf(engineBases, t) < 0; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsNotSerialized && Copyable(f.FieldType)) list.Add(f);
            return fieldCache[type] = list.ToArray();
        }

        static bool Copyable(Type t)
        {
            // Delegates, and Dictionary fields on the next line, are copied here too, though
            // Unity's serializer leaves both out of an Instantiate copy.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsArray) return true;
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>))) return true;
            return t.IsClass && t.IsSerializable && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType())) f.SetValue(dst, Map(f.GetValue(src), map, depth));
        }

        static object Map(object v, Dictionary<object, object> map, int depth)
        {
            // A null field of a serializable class stays null in the clone, while Unity
            // serialization gives back a fresh default instance for it.
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
            if (v is Delegate d)
                return d.Target != null && map.TryGetValue(d.Target, out var nt) && d.GetInvocationList().Length == 1 ? Delegate.CreateDelegate(d.GetType(), nt, d.Method) : d;
            if (depth > 7) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Map(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IDictionary dict)
            {
                var nd = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry e in dict) nd[Map(e.Key, map, depth + 1)] = Map(e.Value, map, depth + 1);
                return nd;
            }
            if (v is IList l)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in l) nl.Add(Map(e, map, depth + 1));
                return nl;
            }
            if (map.TryGetValue(v, out var done)) return done;
            Type type = v.GetType();
            if (!type.IsSerializable || type.Assembly == typeof(object).Assembly) return v;
            object copy;
            try { copy = Activator.CreateInstance(type, true); }
            catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
            // Recording the copy makes two fields that shared one plain object share its copy too;
            // Unity's default serialization does not keep that sharing and gives each field its
            // own copy.
            map[v] = copy;
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
