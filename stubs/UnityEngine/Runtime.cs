// Stand-in for the Unity engine: the player loop (messages, coroutines, Invoke, destroys, scene loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator it;
        internal string method;
        internal bool done, endOfFrame;
        internal float until;
        internal int frame;
        internal object wait;
    }
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    static class Runtime
    {
        sealed class Inv { public MonoBehaviour owner; public string name; public float due, repeat; public int frame; public bool dead; }
        sealed class Load { public string name; public bool additive; public AsyncOperation op; public int frame; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<Inv> invokes = new List<Inv>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>(), pendingAwake = new List<MonoBehaviour>(), buf = new List<MonoBehaviour>();
        static readonly List<Load> loads = new List<Load>();
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        internal static long stamp;
        static int deferDepth;
        static bool anyDestroyed;

        internal static bool isLoading => loads.Count > 0;

        // Messages are found by name on the script's class and its bases, private ones included.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    mi => mi.Name == name && mi.GetParameters().Length <= 1 && !mi.ContainsGenericParameters);
            return methodCache[(type, name)] = m;
        }


        // A message's exception is logged and the frame goes on, as in the engine.
        internal static void Call(MonoBehaviour b, MethodInfo m, object arg = null)
        {
            if (m == null) return;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                Type pt = ps.Length == 0 ? null : ps[0].ParameterType;
                object[] args = pt == null ? null : new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
                if (m.Invoke(b, args) is IEnumerator e && !b.destroyed) StartRoutine(b, e, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
        }

        static void CallFast(MonoBehaviour b, MethodInfo m, ref Action cached)
        {
            // An Update, FixedUpdate or LateUpdate that returns IEnumerator goes through Call, so
            // here it starts a new coroutine every frame; Unity refuses those messages as
            // coroutines with a script error.
            if (cached == null && (m.ReturnType != typeof(void) || m.GetParameters().Length != 0)) { Call(b, m); return; }
            cached = cached ?? (Action)m.CreateDelegate(typeof(Action), b);
            try { cached(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static bool Send(GameObject g, string name, object arg)
        {
            bool found = false;
            foreach (Component c in g.components.ToArray())
            {
                MethodInfo m = c is MonoBehaviour b && !b.destroyed ? FindMethod(b.GetType(), name) : null;
                if (m == null) continue;
                found = true;
                Call((MonoBehaviour)c, m, arg);
            }
            return found;
        }

        static void Update(string name, int which)
        {
            buf.Clear();
            buf.AddRange(behaviours);
            foreach (MonoBehaviour b in buf)
            {
                MethodInfo m = b.live && b.started && !b.destroyed ? FindMethod(b.GetType(), name) : null;
                if (m != null) CallFast(b, m, ref b.calls[which]);
            }
        }

        // Brings a script's Awake/OnEnable/OnDisable in line with its object's state; deferred while a scene builds.
        internal static void Sync(MonoBehaviour b)
        {
            if (deferDepth > 0) { pendingAwake.Add(b); return; }
            if (b.destroyed) return;
            bool act = b.go.activeInHierarchy && !b.go.IsPrefab;
            if (!act) StopRoutines(b, null);
            if (act && !b.awoken)
            {
                b.awoken = true;
                Call(b, FindMethod(b.GetType(), "Awake"));
                if (b.destroyed || !b.go.activeInHierarchy) return;
            }
            if (act && b.enabledField && !b.live)
            {
                b.live = true;
                Call(b, FindMethod(b.GetType(), "OnEnable"));
                if (!b.started && !b.queued) { b.queued = true; startQueue.Add(b); }
            }
            else if (!(act && b.enabledField) && b.live)
            {
                b.live = false;
                Call(b, FindMethod(b.GetType(), "OnDisable"));
            }
        }

        internal static void SyncTree(GameObject g)
        {
            foreach (Transform t in g.transform.Tree())
                foreach (Component c in t.gameObject.components.ToArray())
                    if (c is MonoBehaviour b) Sync(b);
        }

        internal static void Build(Action build)
        {
            deferDepth++;
            try { build(); }
            finally
            {
                if (--deferDepth == 0)
                {
                    MonoBehaviour[] list = pendingAwake.ToArray();
                    pendingAwake.Clear();
                    foreach (MonoBehaviour b in list) Sync(b);
                }
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator it, string method)
        {
            if (it == null) return null;
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, it = it, method = method };
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            bool more;
            try { more = c.it.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (c.done) return;
            c.done = !more;
            object y = more ? c.it.Current : null;
            c.frame = Time.frameCount;
            c.endOfFrame = y is WaitForEndOfFrame;
            c.until = y is WaitForSeconds ws ? Time.time + ws.seconds : float.NegativeInfinity;
            c.wait = y is IEnumerator sub ? StartRoutine(c.owner, sub, null) : y is Coroutine || y is AsyncOperation || y is WWW ? y : null;
        }

        static bool Ready(Coroutine c)
        {
            if (c.wait is Coroutine n) return n.done;
            if (Time.frameCount <= c.frame || Time.time < c.until) return false;
            return c.wait is AsyncOperation op ? op.isDone : !(c.wait is WWW w) || w.isDone || w.WaitFrame();
        }

        internal static void StopRoutines(MonoBehaviour owner, string method)
        {
            foreach (Coroutine c in routines)
                if (c.owner == (object)owner && (method == null || c.method == method)) c.done = true;
        }

        internal static void AddInvoke(MonoBehaviour owner, string name, float time, float repeat = 0f) =>
            invokes.Add(new Inv { owner = owner, name = name, due = Time.time + time, repeat = repeat, frame = Time.frameCount });
        internal static void CancelInvokes(MonoBehaviour owner, string name) =>
            invokes.ForEach(i => i.dead |= i.owner == (object)owner && (name == null || i.name == name));

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            anyDestroyed = true;
            if (o is Transform)
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is GameObject g)
            {
                var scripts = new List<MonoBehaviour>();
                foreach (Transform t in g.transform.Tree())
                    foreach (Component c in t.gameObject.components) if (c is MonoBehaviour b) scripts.Add(b);
                foreach (MonoBehaviour b in scripts) if (b.live) { b.live = false; Call(b, FindMethod(b.GetType(), "OnDisable")); }
                foreach (MonoBehaviour b in scripts) if (b.awoken) Call(b, FindMethod(b.GetType(), "OnDestroy"));
                foreach (Transform t in g.transform.Tree())
                {
                    t.gameObject.components.ForEach(Kill);
                    t.gameObject.destroyed = true;
                }
                g.transform.AttachTo(null);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    if (b.live) { b.live = false; Call(b, FindMethod(b.GetType(), "OnDisable")); }
                    if (b.awoken) Call(b, FindMethod(b.GetType(), "OnDestroy"));
                }
                Kill(c);
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour b)
            {
                b.live = false;
                StopRoutines(b, null);
            }
        }

        internal static AsyncOperation RequestLoad(string name, bool additive, bool async)
        {
            var op = new AsyncOperation();
            loads.Add(new Load { name = name, additive = additive, op = op, frame = async ? Time.frameCount : -1 });
            return op;
        }

        internal static void RunLoad(string name, bool additive)
        {
            if (!scenes.TryGetValue(name, out Action builder))
            {
                Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            if (!additive)
                foreach (GameObject g in objects.ToArray())
                    if (g.transform.parentField == null && !g.dontDestroy && !g.prefabRoot) DestroyNow(g);
            Application.loadedLevelNameField = name;
            try { Build(builder); }
            catch (Exception e) { Debug.LogException(e); }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 20 && startQueue.Count > 0; pass++)
            {
                MonoBehaviour[] list = startQueue.ToArray();
                startQueue.Clear();
                foreach (MonoBehaviour b in list)
                {
                    b.queued = false;
                    if (b.destroyed || b.started || !b.live) continue;
                    b.started = true;
                    Call(b, FindMethod(b.GetType(), "Start"));
                }
            }
        }

        // One frame, in the engine's order.
        internal static void Frame(float real)
        {
            Time.BeginFrame(real);
            Input.BeginFrame();
            RunStarts();
            if (Time.timeScale > 0f)
            {
                // FixedUpdate and the trigger step run exactly once per frame whenever time moves,
                // whatever the frame's length. Unity runs them on the fixed timestep, so zero or
                // several times in one frame.
                Update("FixedUpdate", 0);
                Physics.StepTriggers();
            }
            Update("Update", 1);
            foreach (Coroutine c in routines.ToArray())
            {
                c.done |= c.owner.destroyed || !c.owner.go.activeInHierarchy;
                if (!c.done && !c.endOfFrame && Ready(c)) Advance(c);
            }
            foreach (Inv i in invokes.ToArray())
            {
                i.dead |= i.owner.destroyed;
                if (i.dead || Time.time < i.due || Time.frameCount <= i.frame) continue;
                i.dead = i.repeat <= 0f;
                i.due += i.repeat;
                MethodInfo m = FindMethod(i.owner.GetType(), i.name);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.name + " couldn't be called.");
                Call(i.owner, m);
            }
            invokes.RemoveAll(i => i.dead);
            RunStarts();
            Update("LateUpdate", 2);
            foreach (Coroutine c in routines.ToArray())
                if (!c.done && c.endOfFrame) Advance(c);
            routines.RemoveAll(c => c.done);
            var due = pendingDestroys.FindAll(p => p.Value <= Time.time);
            pendingDestroys.RemoveAll(p => p.Value <= Time.time);
            foreach (var p in due) DestroyNow(p.Key);
            foreach (Load l in loads.ToArray())
            {
                if (l.frame >= Time.frameCount) continue;
                loads.Remove(l);
                RunLoad(l.name, l.additive);
                l.op.isDone = true;
            }
            if (anyDestroyed)
            {
                anyDestroyed = false;
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                colliders.RemoveAll(c => c.destroyed);
            }
            Input.EndFrame();
        }

        internal static void Clear()
        {
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear(); behaviours.Clear(); colliders.Clear(); pendingDestroys.Clear(); scenes.Clear();
            routines.Clear(); invokes.Clear(); startQueue.Clear(); pendingAwake.Clear(); loads.Clear();
            deferDepth = 0;
        }
    }
}
