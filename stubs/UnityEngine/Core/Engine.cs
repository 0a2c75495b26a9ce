// Stands in for Unity's player loop: the frame step, lifecycle messages, coroutines, Invoke, destruction, cloning, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour mb; public string method; public float due; }
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float time)> pendingDestroy = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int building;
        internal static string pendingScene;
        internal static AsyncOperation pendingOp;

        public static Action<string> SceneBuilder;
        public static bool QuitRequested;
        public static readonly List<Exception> Errors = new List<Exception>();
        public static float FrameTime = 1f / 60;

        public static IEnumerable<GameObject> AllObjects => Live().Where(g => g.activeInHierarchy).ToArray();
        public static IEnumerable<T> ActiveComponents<T>() => Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => c).OfType<T>().ToArray();
        internal static IEnumerable<GameObject> Live() => objects.Where(g => !g.destroyed && !g.IsAsset).ToArray();
        internal static IEnumerable<Object> FindAll(Type t) => ActiveComponents<Object>().Where(t.IsInstanceOfType);

        // Objects built inside build get Awake/OnEnable after it returns, as a loaded scene does.
        public static void Build(Action build)
        {
            building++;
            try { build(); } finally { building--; }
            if (building == 0) foreach (var g in Live().ToArray()) ActivateTree(g, false);
        }
        // Marks a hierarchy as an asset (a prefab): no messages, not found, survives scene loads.
        public static GameObject Asset(GameObject go) { go.asset = true; return go; }

        public static void Step()
        {
            float dt = FrameTime * Time.timeScale;
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime; Time.unscaledTime += FrameTime;
            Time.deltaTime = dt; Time.time += dt; Time.timeSinceLevelLoad += dt;
            RunStarts();
            Time.fixedAccum += dt;
            // Fixed steps run as often as the accumulator allows, with no cap like Unity's
            // Time.maximumDeltaTime. Time.time keeps the frame's value during these steps, while
            // in Unity it reads Time.fixedTime inside FixedUpdate. At FrameTime 1/60 and
            // fixedDeltaTime 0.02, a frame adds about 0.0167, so it runs zero or one step.
            while (Time.fixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                Time.fixedAccum -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                RunCoroutines(c => c.wait is WaitForFixedUpdate);
            }
            Time.deltaTime = dt;
            RunStarts();
            Broadcast("Update");
            RunCoroutines(Ready);
            RunInvokes();
            Animator.RunEvents();
            Broadcast("LateUpdate");
            RunCoroutines(c => c.wait is WaitForEndOfFrame);
            Input.EndFrame();
            EndOfFrame();
        }
        public static void Run(float seconds) { for (float t = 0; t < seconds; t += FrameTime) Step(); }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (!g.destroyed && g.transform.parent == null) DestroyNow(g);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); pendingDestroy.Clear(); Errors.Clear();
            pendingScene = null; pendingOp = null; QuitRequested = false;
            Time.Reset(); Input.Clear(); Resources.Clear(); Animator.Clear();
            SceneManagement.SceneManager.active = new SceneManagement.Scene();
        }

        // Delivers a message (e.g. OnApplicationFocus) to every MonoBehaviour of the active objects.
        public static void SendToAll(string message, object arg = null)
        {
            foreach (var mb in ActiveComponents<MonoBehaviour>()) if (mb) Call(mb, message, arg);
        }

        static void RunStarts()
        {
            foreach (var mb in ActiveComponents<MonoBehaviour>())
                if (mb.awoken && !mb.started && mb.enabled && mb && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    var m = FindMethod(mb.GetType(), "Start");
                    if (m == null) continue;
                    if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { var e = (IEnumerator)Invoke(mb, m, null); if (e != null) StartCoroutine(mb, e, "Start"); }
                    else Invoke(mb, m, null);
                }
        }
        static void Broadcast(string message)
        {
            foreach (var mb in ActiveComponents<MonoBehaviour>())
                if (mb.started && mb.enabled && mb && mb.gameObject.activeInHierarchy) Call(mb, message);
        }

        static void EndOfFrame()
        {
            foreach (var p in pendingDestroy.Where(p => p.time <= Time.time).ToArray()) { pendingDestroy.Remove(p); if (p.obj) DestroyNow(p.obj); }
            if (pendingOp != null && pendingOp.allowSceneActivation) { var op = pendingOp; pendingOp = null; LoadNow(op.scene); op.isDone = true; }
            else if (pendingScene != null) { var s = pendingScene; pendingScene = null; LoadNow(s); }
        }
        internal static void LoadNow(string scene)
        {
            foreach (var g in Live().Where(g => g.transform.parent == null && !g.dontDestroy).ToArray()) DestroyNow(g);
            pendingDestroy.RemoveAll(p => !p.obj);
            var sm = SceneManagement.SceneManager.active = new SceneManagement.Scene { name = scene, buildIndex = SceneManagement.SceneManager.IndexOf(scene) };
            Time.timeSinceLevelLoad = 0;
            var survivors = Live().ToArray();
            Build(() => SceneBuilder?.Invoke(scene));
            foreach (var g in survivors) if (g && g.activeInHierarchy) SendMessage(g, "OnLevelWasLoaded", sm.buildIndex);
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var bt = t; bt != null && m == null && bt != typeof(MonoBehaviour) && bt != typeof(ScriptableObject); bt = bt.BaseType)
                m = bt.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(t, name)] = m;
        }
        static object Invoke(object target, MethodInfo m, object arg)
        {
            try { return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { Errors.Add(e.InnerException); Debug.LogException(e.InnerException); return null; }
        }
        internal static bool Call(object target, string message, object arg = null)
        {
            var m = FindMethod(target.GetType(), message);
            if (m == null) return false;
            Invoke(target, m, arg);
            return true;
        }
        // Delivers a message to every MonoBehaviour of the object; true when one had the method.
        internal static bool SendMessage(GameObject go, string method, object arg)
        {
            bool found = false;
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && mb) found |= Call(mb, method, arg);
            return found;
        }

        // ---- lifecycle ----
        internal static void FillSerialized(object o, int depth = 0)
        {
            if (depth > 7 || o.GetType().Assembly == typeof(Engine).Assembly) return;
            foreach (var f in SerializedFields(o.GetType()))
            {
                if (f.GetValue(o) != null) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(o, "");
                else if (t.IsArray) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
                else if (t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && (t.IsDefined(typeof(SerializableAttribute)) || t.Assembly == typeof(Engine).Assembly) && t.GetConstructor(Type.EmptyTypes) != null)
                { var v = Activator.CreateInstance(t); FillSerialized(v, depth + 1); f.SetValue(o, v); }
            }
        }
        internal static IEnumerable<FieldInfo> SerializedFields(Type t)
        {
            var list = new List<FieldInfo>();
            for (; t != null && t != typeof(object) && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly));
            return list;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            if (c is Transform t && go.transform == null) go.transform = t;
            if (c is MonoBehaviour mb && building == 0 && go.activeInHierarchy && !go.IsAsset) Activate(mb);
        }
        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb && mb.enabled && !mb.onEnabled && mb.gameObject.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable"); }
        }
        static void Deactivate(MonoBehaviour mb)
        {
            if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
        }
        static void ActivateTree(GameObject g, bool children)
        {
            if (g.IsAsset) return;
            foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb && mb && g.activeInHierarchy) Activate(mb);
            if (children) foreach (var ch in g.transform.children.ToArray()) if (ch) ActivateTree(ch.gameObject, true);
        }
        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (building > 0 || mb.go == null || mb.go.IsAsset || !mb.go.activeInHierarchy || !mb.awoken) return;
            if (mb.enabled) Activate(mb); else Deactivate(mb);
        }
        internal static void ChangeActivity(GameObject go, Action change)
        {
            var tree = go.Tree(true).ToArray();
            var before = tree.Select(g => g.activeInHierarchy).ToArray();
            change();
            if (building > 0 || go.IsAsset) return;
            for (int i = 0; i < tree.Length; i++)
            {
                var g = tree[i];
                if (before[i] == g.activeInHierarchy || !g) continue;
                if (g.activeInHierarchy) ActivateTree(g, false);
                else
                {
                    foreach (var c in g.components.ToArray()) if (c is MonoBehaviour mb && mb) Deactivate(mb);
                    StopCoroutines(null, co => co.owner.go == g);
                }
            }
        }

        // ---- destruction ----
        internal static void DestroyLater(Object obj, float t) => pendingDestroy.Add((obj, Time.time + t));
        /// <summary>
        /// Destroying a Transform here destroys its whole GameObject, while Unity refuses, logs an
        /// error and asks for Destroy on the GameObject instead.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (var ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject);
                foreach (var c in go.components.ToArray()) DestroyComponent(c);
                go.transform._parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c) { DestroyComponent(c); c.go.components.Remove(c); }
            else obj.destroyed = true;
        }
        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                StopCoroutines(mb, co => true);
                invokes.RemoveAll(i => i.mb == mb);
            }
            c.destroyed = true;
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine, string method)
        {
            var co = new Coroutine { owner = mb, root = routine, method = method };
            co.stack.Push(routine);
            if (!mb.gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!"); co.done = true; return co; }
            coroutines.Add(co);
            Advance(co);
            return co;
        }
        internal static void StopCoroutines(MonoBehaviour mb, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.Where(c => (mb is null || ReferenceEquals(c.owner, mb)) && which(c)).ToArray()) { co.done = true; coroutines.Remove(co); }
        }
        static bool Ready(Coroutine c) => c.wait switch
        {
            WaitForSeconds _ => Time.time >= c.until,
            WaitForEndOfFrame _ or WaitForFixedUpdate _ => false,
            Coroutine o => o.done,
            AsyncOperation op => op.isDone,
            _ => c.frame < Time.frameCount,
        };
        static void RunCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.owner && ready(co)) Advance(co);
        }
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Errors.Add(e); Debug.LogException(e); more = false; co.stack.Clear(); }
                if (!more)
                {
                    if (co.stack.Count > 0) co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; coroutines.Remove(co); }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator ie) { co.stack.Push(ie); continue; }
                co.wait = y; co.frame = Time.frameCount;
                if (y is WaitForSeconds w) co.until = Time.time + w.seconds;
                return;
            }
        }
        static void RunInvokes()
        {
            foreach (var i in invokes.Where(i => i.due <= Time.time).ToArray())
            {
                if (!invokes.Contains(i)) continue;
                invokes.Remove(i);
                if (i.mb && !Call(i.mb, i.method)) Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.method + " couldn't be called.");
            }
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // A non-GameObject original, such as a ScriptableObject, becomes a shallow memberwise
            // copy that keeps the original's name and shares its lists, arrays and nested objects.
            // Unity's Instantiate copies the serialized data and adds (Clone) to the name.
            if (srcGo == null) { var copy = (Object)CopyObject(original); copy.id = Object.NewId(); return copy; }
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(srcGo, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var kv in map) if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
            var rt = root.transform;
            building++;
            try
            {
                if (parent == null || worldStays) { rt.localPosition = srcGo.transform.position; rt.localRotation = srcGo.transform.rotation; }
                if (parent != null) rt.SetParent(parent, worldStays);
                if (pos.HasValue) { rt.position = pos.Value; rt.rotation = rot.Value; }
            }
            finally { building--; }
            if (building == 0 && root.activeInHierarchy) foreach (var g in root.Tree(false).ToArray()) ActivateTree(g, false);
            return map[original];
        }
        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(true) { name = src.name, tag = src.tag, layer = src.layer, isStatic = src.isStatic };
            g.SetActiveRaw(src.activeSelf);
            objects.Add(g);
            map[src] = g;
            foreach (var sc in src.components)
            {
                if (!sc) continue;
                var ctor = sc.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                var c = (Component)(ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(sc.GetType()));
                c.go = g; g.components.Add(c); map[sc] = c;
                if (sc is Transform st)
                {
                    var t = (Transform)c; g.transform = t;
                    t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
                }
                if (sc is Behaviour sb) ((Behaviour)c).enabled = sb.enabled;
            }
            foreach (var ch in src.transform.children)
            {
                var cg = CloneTree(ch.gameObject, map);
                cg.transform._parent = g.transform; g.transform.children.Add(cg.transform);
            }
            return g;
        }
        static object CopyObject(object o) => typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
        static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && !engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
            {
                bool stub = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!stub && !((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized)) continue;
                    if (TryCopy(f.GetValue(src), f.FieldType, map, 0, out var v)) f.SetValue(dst, v);
                }
            }
        }
        static bool TryCopy(object v, Type type, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v == null || depth > 7) return true;
            var t = v.GetType();
            if (v is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
            if (t.IsPrimitive || t.IsEnum || v is string || v is Delegate) return true;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { TryCopy(a.GetValue(i), t.GetElementType(), map, depth + 1, out var e); na.SetValue(e, i); }
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) { TryCopy(x, t.GetGenericArguments()[0], map, depth + 1, out var e); nl.Add(e); }
                result = nl; return true;
            }
            if (t.IsValueType) return true;
            if (t.IsDefined(typeof(SerializableAttribute)) || t.Assembly == typeof(Engine).Assembly)
            {
                var c = CopyObject(v);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (TryCopy(f.GetValue(v), f.FieldType, map, depth + 1, out var e)) f.SetValue(c, e);
                result = c; return true;
            }
            return false;
        }
    }
}
