// HOST HOOK: this class is NOT a Unity API. It is the stand-in engine's own entry point for the host program and
// tests (run frames, register scene and prefab builders, send application messages), plus the frame loop that
// plays Unity's part: lifecycle messages by reflection, coroutines, Invoke, deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHook
    {
        // ---------------- public host API ----------------

        /// <summary>Simulated (unscaled) seconds per frame.</summary>
        public static float FixedStep { get; set; } = 0.02f;

        /// <summary>Raised once per fixed step (0..n per frame, by scaled time) after FixedUpdate, with Time.fixedDeltaTime.</summary>
        public static event Action<float> FixedStepped;
        /// <summary>Raised each frame after Update, coroutines and invokes, with Time.deltaTime.</summary>
        public static event Action<float> Updated;
        /// <summary>Raised each frame after LateUpdate, with Time.deltaTime.</summary>
        public static event Action<float> LateUpdated;

        /// <summary>Set by Application.Quit (or Quit/SaveAndQuit here): the host ends its loop.</summary>
        public static bool QuitRequested { get; private set; }

        /// <summary>The last URL given to Application.OpenURL.</summary>
        public static string LastOpenedUrl { get; internal set; }

        /// <summary>Build settings: a scene's build index is its position in this list (set by the host).</summary>
        public static List<string> SceneNames { get; set; } = new List<string>();

        public static void Quit() { QuitRequested = true; }

        /// <summary>OnApplicationQuit to every live object, PlayerPrefs saved, quit requested.</summary>
        public static void SaveAndQuit()
        {
            SendToAll("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        public static void RegisterScene(string name, Action builder) { s_SceneBuilders[name] = builder; }
        internal static bool TryGetSceneBuilder(string name, out Action builder) => s_SceneBuilders.TryGetValue(name, out builder);
        internal static bool HasSceneBuilder(string name) => s_SceneBuilders.ContainsKey(name);

        public static void RegisterPrefab(string name, Func<GameObject> builder)
        {
            s_PrefabBuilders[name] = builder;
            s_PrefabCache.Remove(name);
        }

        /// <summary>The template GameObject of a prefab, built once by its registered builder (null if none).
        /// Templates are assets: outside every scene, never active, never run, kept across scene loads;
        /// Instantiate them to get live copies.</summary>
        public static GameObject BuildPrefab(string name)
        {
            if (name == null) return null;
            if (s_PrefabCache.TryGetValue(name, out GameObject cached) && cached != null) return cached;
            if (!s_PrefabBuilders.TryGetValue(name, out Func<GameObject> builder)) return null;
            GameObject go;
            s_AssetBuild++;
            try { go = builder(); }
            finally { s_AssetBuild--; }
            if (go == null) return null;
            if (go.transform.parent != null) go.transform.SetParentRaw(null);
            go.m_SceneHandle = 0;
            s_PrefabCache[name] = go;
            return go;
        }

        /// <summary>Runs a builder with Awake/OnEnable held back until it returns (as Unity does for a loaded scene),
        /// so the builder can set fields first. Scene loads use it.</summary>
        public static void Build(Action builder)
        {
            s_BuildDepth++;
            try { builder?.Invoke(); }
            finally { s_BuildDepth--; }
            if (s_BuildDepth == 0) ActivatePending();
        }

        /// <summary>A UI GameObject (with a RectTransform), optionally under a parent.</summary>
        public static GameObject CreateUI(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        /// <summary>Live GameObjects in the scenes (templates excluded), in creation order.</summary>
        public static IEnumerable<GameObject> AllObjects
        {
            get
            {
                foreach (GameObject go in s_GameObjects.ToArray())
                    if (!go.m_Destroyed && go.Root.m_SceneHandle != 0) yield return go;
            }
        }

        /// <summary>One frame: (pending scene loads), time advances by FixedStep, Start, FixedUpdate + FixedStepped per
        /// fixed step, Update, coroutines, invokes, Updated, async scene loads, LateUpdate, LateUpdated, OnGUI,
        /// end-of-frame coroutines, pending destroys.</summary>
        public static void Frame()
        {
            SceneManager.ProcessPendingLoads();

            // Each frame advances time by the fixed simulated FixedStep, where Unity measures the
            // wall clock between frames, and Time.deltaTime is not capped by anything like Unity's
            // Time.maximumDeltaTime.
            float step = FixedStep;
            Time.frameCount++;
            Time.s_UnscaledDeltaTime = step;
            Time.s_UnscaledTime += step;
            Time.s_DeltaTime = step * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;

            RunStarts();

            float fdt = Time.fixedDeltaTime;
            // Unlike Unity, no Time.maximumDeltaTime limit bounds how many fixed steps one frame
            // catches up on, and no physics simulation runs between FixedUpdate and the resumption
            // of WaitForFixedUpdate coroutines.
            while (fdt > 0f && Time.s_FixedTime + fdt <= Time.s_Time + 1e-6)
            {
                Time.s_FixedTime += fdt;
                Time.s_InFixedStep = true;
                try
                {
                    CallAll(MessageKind.FixedUpdate);
                    SafeInvoke(FixedStepped, fdt);
                    ResumeCoroutines(Phase.Fixed);
                }
                finally { Time.s_InFixedStep = false; }
            }

            RunStarts();
            CallAll(MessageKind.Update);
            ResumeCoroutines(Phase.Update);
            RunInvokes();
            SafeInvoke(Updated, Time.deltaTime);
            SceneManager.AdvanceAsyncLoads();
            CallAll(MessageKind.LateUpdate);
            SafeInvoke(LateUpdated, Time.deltaTime);
            ProcessDestroys(); // done before the frame is drawn, as Unity does; OnGUI comes after
            s_GuiLabels.Clear();
            // OnGUI is called once per frame here, while Unity calls it once for each GUI event,
            // at least a layout and a repaint pass per frame.
            CallAll(MessageKind.OnGUI);
            ResumeCoroutines(Phase.EndOfFrame);
            ProcessDestroys();
        }

        /// <summary>The texts that GUI.Label drew in the last frame's OnGUI calls (nothing is drawn; the host prints them).</summary>
        public static IReadOnlyList<string> GuiLabels => s_GuiLabels;
        internal static readonly List<string> s_GuiLabels = new List<string>();

        /// <summary>Runs frames until that much unscaled time has passed (stops early if quit is requested).</summary>
        public static void Run(float seconds)
        {
            double end = Time.s_UnscaledTime + seconds - 1e-6;
            while (Time.s_UnscaledTime < end && !QuitRequested) Frame();
        }

        /// <summary>Calls the named method (private too) on every component of the live, active objects that has it;
        /// e.g. "OnApplicationQuit", "OnApplicationPause" with true/false.</summary>
        public static void SendToAll(string message, object arg = null)
        {
            foreach (GameObject go in AllObjects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed) CallMessage(c, message, arg == null ? Array.Empty<object>() : new[] { arg });
            }
        }

        /// <summary>Finds a method by name (private too; with as many parameters as args, else none) and calls it.
        /// Returns false if the component has no such method. Exceptions are logged, as Unity does.</summary>
        public static bool CallMessage(Component c, string name, params object[] args)
        {
            if (c == null) return false;
            return InvokeMessage(c, name, args ?? Array.Empty<object>());
        }

        /// <summary>For tests: destroys every object (templates too), stops coroutines and invokes, resets Time,
        /// scenes, the quit flag and the PlayerPrefs held in memory (they are read again from the file).
        /// Scene and prefab registrations stay.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
            s_GameObjects.Clear();
            s_Components.Clear();
            s_PendingStart.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_PendingDestroy.Clear();
            s_PrefabCache.Clear();
            Resources.ClearLoaded();
            s_BuildDepth = 0;
            s_AssetBuild = 0;
            Time.Reset();
            SceneManager.Reset();
            PlayerPrefs.ResetMemory();
            QuitRequested = false;
            LastOpenedUrl = null;
        }

        // ---------------- engine internals ----------------

        static readonly Dictionary<string, Action> s_SceneBuilders = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        static readonly Dictionary<string, GameObject> s_PrefabCache = new Dictionary<string, GameObject>();

        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<Component> s_Components = new List<Component>();
        static readonly List<Component> s_PendingStart = new List<Component>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
        static int s_BuildDepth;
        static int s_AssetBuild;

        internal static bool BuildingAsset => s_AssetBuild > 0;

        static void SafeInvoke(Action<float> handlers, float dt)
        {
            if (handlers == null) return;
            foreach (Action<float> h in handlers.GetInvocationList())
            {
                try { h(dt); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        internal static void RegisterGameObject(GameObject go)
        {
            go.m_SceneHandle = s_AssetBuild > 0 ? 0 : SceneManager.HandleForNewObjects;
            s_GameObjects.Add(go);
        }

        internal static void RegisterClone(GameObject go)
        {
            s_GameObjects.Add(go);
            foreach (Component c in go.m_Components)
                if (!(c is Transform)) s_Components.Add(c);
        }

        internal static int RootIndex(GameObject go)
        {
            int i = 0;
            foreach (GameObject g in s_GameObjects)
            {
                if (g.m_Destroyed || g.transform.parent != null || g.m_SceneHandle != go.m_SceneHandle) continue;
                if (g == go) return i;
                i++;
            }
            return -1;
        }

        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            bool wantGo = type == typeof(GameObject);
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.m_Destroyed || go.Root.m_SceneHandle == 0) continue;
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (wantGo) { yield return go; continue; }
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- messages by reflection ----

        internal enum MessageKind { Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, OnGUI, Count }

        static readonly Dictionary<Type, MethodInfo[]> s_Lifecycle = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (s_Methods.TryGetValue(key, out MethodInfo mi)) return mi;
            mi = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(ScriptableObject) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { mi = m; break; }
                }
                if (mi != null) break;
            }
            s_Methods[key] = mi;
            return mi;
        }

        static MethodInfo Lifecycle(object o, MessageKind kind)
        {
            Type t = o.GetType();
            if (!s_Lifecycle.TryGetValue(t, out MethodInfo[] arr))
            {
                arr = new MethodInfo[(int)MessageKind.Count];
                for (int i = 0; i < arr.Length; i++) arr[i] = FindMethod(t, ((MessageKind)i).ToString(), 0);
                s_Lifecycle[t] = arr;
            }
            return arr[(int)kind];
        }

        static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        internal static object CallLifecycle(object target, MessageKind kind)
        {
            MethodInfo m = Lifecycle(target, kind);
            return m == null ? null : Call(target, m, null);
        }

        internal static bool InvokeMessage(object target, string name, object[] args)
        {
            MethodInfo m = FindMethod(target.GetType(), name, args.Length);
            if (m == null && args.Length > 0) { m = FindMethod(target.GetType(), name, 0); args = Array.Empty<object>(); }
            if (m == null) return false;
            object r = Call(target, m, args.Length == 0 ? null : args);
            if (r is IEnumerator e && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            return true;
        }

        // ---- activation ----

        internal static void OnComponentAdded(Component c)
        {
            s_Components.Add(c);
            if (s_BuildDepth > 0 || !c.m_GameObject.activeInHierarchy) return;
            AwakeAndEnable(c);
        }

        static void AwakeAndEnable(Component c)
        {
            GameObject go = c.m_GameObject;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                CallLifecycle(c, MessageKind.Awake);
            }
            if (!c.m_Destroyed && c.IsEnabledFlag && !c.m_EnabledCalled && go.activeInHierarchy) EnableComponent(c);
        }

        static void EnableComponent(Component c)
        {
            c.m_EnabledCalled = true;
            CallLifecycle(c, MessageKind.OnEnable);
            if (!c.m_Started && !c.m_PendingStart)
            {
                c.m_PendingStart = true;
                s_PendingStart.Add(c);
            }
        }

        static void DisableComponent(Component c)
        {
            c.m_EnabledCalled = false;
            CallLifecycle(c, MessageKind.OnDisable);
        }

        internal static void ActivateSingle(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed || c is Transform) continue;
                if (!go.activeInHierarchy) return;
                if (c.m_Awoken && (c.m_EnabledCalled || !c.IsEnabledFlag)) continue;
                AwakeAndEnable(c);
            }
        }

        internal static void ActivateTree(GameObject go)
        {
            if (s_BuildDepth > 0) return;
            foreach (GameObject g in go.transform.Subtree())
                if (!g.m_Destroyed && g.activeInHierarchy) ActivateSingle(g);
        }

        static void ActivatePending()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.activeInHierarchy) ActivateSingle(go);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (GameObject g in go.transform.Subtree())
            {
                if (g.m_Destroyed) continue;
                foreach (Component c in g.m_Components.ToArray())
                {
                    if (c.m_Destroyed) continue;
                    if (c.m_EnabledCalled) DisableComponent(c);
                    if (c is MonoBehaviour mb) StopAllCoroutines(mb);
                }
            }
        }

        internal static void OnBehaviourEnabledChanged(Behaviour b)
        {
            if (b.m_Destroyed || b.m_GameObject == null || !b.m_GameObject.activeInHierarchy) return;
            if (b.enabled)
            {
                if (s_BuildDepth > 0) return;
                if (!b.m_EnabledCalled) AwakeAndEnable(b);
            }
            else if (b.m_EnabledCalled) DisableComponent(b);
        }

        // ---- frame phases ----

        static void RunStarts()
        {
            if (s_PendingStart.Count == 0) return;
            Component[] list = s_PendingStart.ToArray();
            s_PendingStart.Clear();
            foreach (Component c in list)
            {
                c.m_PendingStart = false;
                if (c.m_Destroyed || c.m_Started || !c.m_EnabledCalled) continue;
                c.m_Started = true;
                object r = CallLifecycle(c, MessageKind.Start);
                if (r is IEnumerator e && c is MonoBehaviour mb && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            }
        }

        static void CallAll(MessageKind kind)
        {
            foreach (Component c in s_Components.ToArray())
            {
                if (c.m_Destroyed || !c.m_EnabledCalled || !c.m_Started) continue;
                MethodInfo m = Lifecycle(c, kind);
                if (m != null) Call(c, m, null);
            }
        }

        // ---- destroy ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, t <= 0f ? -1 : Time.s_Time + t));
        }

        static void ProcessDestroys()
        {
            if (s_PendingDestroy.Count == 0) return;
            var due = new List<Object>();
            for (int i = 0; i < s_PendingDestroy.Count; i++)
            {
                var kv = s_PendingDestroy[i];
                if (kv.Value < 0 || Time.s_Time >= kv.Value - 1e-6)
                {
                    due.Add(kv.Key);
                    s_PendingDestroy.RemoveAt(i);
                    i--;
                }
            }
            foreach (Object o in due) DestroyNow(o);
            Purge();
        }

        internal static void Purge()
        {
            s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Components.RemoveAll(c => c.m_Destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                DeactivateTree(go);
                var tree = new List<GameObject>(go.transform.Subtree());
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        if (c.m_Destroyed) continue;
                        if (c.m_Awoken) CallLifecycle(c, MessageKind.OnDestroy);
                        c.m_Destroyed = true;
                        if (c is MonoBehaviour mb) { StopAllCoroutines(mb); CancelInvoke(mb, null); }
                    }
                }
                foreach (GameObject g in tree) g.m_Destroyed = true;
                go.transform.SetParentRaw(null);
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                if (c.m_EnabledCalled) DisableComponent(c);
                if (c is MonoBehaviour mb) { StopAllCoroutines(mb); CancelInvoke(mb, null); }
                if (c.m_Awoken) CallLifecycle(c, MessageKind.OnDestroy);
                c.m_Destroyed = true;
                c.m_GameObject?.m_Components.Remove(c);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    CallLifecycle(obj, MessageKind.OnDisable);
                    CallLifecycle(obj, MessageKind.OnDestroy);
                }
                obj.m_Destroyed = true;
            }
        }

        // ---- coroutines ----

        enum Phase { Fixed, Update, EndOfFrame }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            co.m_Stack.Push(routine);
            if (owner.m_Coroutines == null) owner.m_Coroutines = new List<Coroutine>();
            owner.m_Coroutines.Add(co);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co.m_Done) return;
            Finish(co);
        }

        internal static void StopAllCoroutines(MonoBehaviour mb)
        {
            if (mb.m_Coroutines == null) return;
            foreach (Coroutine co in mb.m_Coroutines.ToArray()) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.m_Done = true;
            co.m_Stack.Clear();
            co.m_WaitObject = null;
            co.m_Owner?.m_Coroutines?.Remove(co);
        }

        static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                if (co.m_Stack.Count == 0) { Finish(co); return; }
                IEnumerator top = co.m_Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_Done) return; // stopped from inside
                if (!moved)
                {
                    co.m_Stack.Pop();
                    continue;
                }
                object y = top.Current;
                co.m_WaitFrame = Time.frameCount;
                co.m_WaitObject = null;
                switch (y)
                {
                    case null:
                        co.m_Wait = Coroutine.Wait.NextFrame;
                        return;
                    case WaitForSeconds w:
                        co.m_Wait = Coroutine.Wait.ScaledTime;
                        co.m_WaitUntil = Time.s_Time + w.m_Seconds;
                        return;
                    case WaitForFixedUpdate _:
                        co.m_Wait = Coroutine.Wait.FixedUpdate;
                        return;
                    case WaitForEndOfFrame _:
                        co.m_Wait = Coroutine.Wait.EndOfFrame;
                        return;
                    case Coroutine other:
                        co.m_Wait = Coroutine.Wait.Coroutine;
                        co.m_WaitObject = other;
                        return;
                    case AsyncOperation op:
                        co.m_Wait = Coroutine.Wait.Async;
                        co.m_WaitObject = op;
                        return;
                    case CustomYieldInstruction cy:
                        bool keep;
                        try { keep = cy.keepWaiting; }
                        catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                        if (!keep) continue;
                        co.m_Wait = Coroutine.Wait.Custom;
                        co.m_WaitObject = cy;
                        return;
                    case IEnumerator nested:
                        co.m_Stack.Push(nested);
                        continue;
                    default:
                        co.m_Wait = Coroutine.Wait.NextFrame;
                        return;
                }
            }
        }

        static void ResumeCoroutines(Phase phase)
        {
            if (s_Coroutines.Count == 0) return;
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                bool ready = false;
                switch (co.m_Wait)
                {
                    case Coroutine.Wait.FixedUpdate: ready = phase == Phase.Fixed; break;
                    case Coroutine.Wait.EndOfFrame: ready = phase == Phase.EndOfFrame; break;
                    case Coroutine.Wait.NextFrame: ready = phase == Phase.Update && co.m_WaitFrame < Time.frameCount; break;
                    case Coroutine.Wait.ScaledTime:
                        ready = phase == Phase.Update && co.m_WaitFrame < Time.frameCount && Time.s_Time >= co.m_WaitUntil - 1e-6;
                        break;
                    case Coroutine.Wait.Custom:
                        if (phase == Phase.Update && co.m_WaitFrame < Time.frameCount)
                        {
                            try { ready = !((CustomYieldInstruction)co.m_WaitObject).keepWaiting; }
                            catch (Exception e) { Debug.LogException(e); Finish(co); continue; }
                        }
                        break;
                    case Coroutine.Wait.Async:
                        ready = phase == Phase.Update && ((AsyncOperation)co.m_WaitObject).isDone;
                        break;
                    case Coroutine.Wait.Coroutine:
                        ready = phase == Phase.Update && ((Coroutine)co.m_WaitObject).m_Done;
                        break;
                }
                if (ready) Step(co);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // ---- Invoke ----

        sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public double due;
            public float repeat;
            public bool cancelled;
        }

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            s_Invokes.Add(new InvokeEntry { target = mb, method = method, due = Time.s_Time + Math.Max(0f, time), repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour mb, string method)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (ReferenceEquals(e.target, mb) && (method == null || e.method == method)) e.cancelled = true;
            s_Invokes.RemoveAll(e => e.cancelled);
        }

        internal static bool IsInvoking(MonoBehaviour mb, string method)
        {
            foreach (InvokeEntry e in s_Invokes)
                if (!e.cancelled && ReferenceEquals(e.target, mb) && (method == null || e.method == method)) return true;
            return false;
        }

        static void RunInvokes()
        {
            if (s_Invokes.Count == 0) return;
            foreach (InvokeEntry e in s_Invokes.ToArray())
            {
                if (e.cancelled || e.target == null) { e.cancelled = true; continue; }
                if (Time.s_Time < e.due - 1e-6) continue;
                if (e.repeat > 0f) e.due += e.repeat;
                else e.cancelled = true;
                if (!InvokeMessage(e.target, e.method, Array.Empty<object>()))
                    Debug.LogError("Trying to Invoke method: " + e.target.GetType().Name + "." + e.method + " couldn't be called.");
            }
            s_Invokes.RemoveAll(e => e.cancelled);
        }
    }
}
