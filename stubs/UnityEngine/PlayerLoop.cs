// Stand-in for the Unity engine (not rebuilt: no rendering, no sound, no physics), written from the game's calls.
// The scene and the player loop, driven by the console host: scene loading, prefabs, lifecycle
// messages called by name through reflection (Awake, OnEnable, Start, Update, ...), frames, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Holds the scene registry and drives the script lifecycle. Objects and behaviours join lists
    /// when created, and flags on each behaviour (awoken, onEnableCalled, started) let Awake run
    /// once and pair each OnEnable with one OnDisable. Messages are found by name through
    /// reflection and cached per type, name and parameter count. The host brackets construction
    /// with BeginSceneLoad and EndSceneLoad, then calls RunFrame once per step from outside any
    /// frame. Destroy only queues targets, and RunFrame removes them at its end once their game
    /// time has come.
    /// </summary>
    public static class PlayerLoop
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<(Object target, double time)> pendingDestroys = new List<(Object, double)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        private static bool loading;

        /// <summary>Raised each frame after Update and the coroutines, before LateUpdate, with the scaled and
        /// the unscaled delta time (the tween and pool stand-ins advance on it).</summary>
        public static event Action<float, float> OnLateTick;

        /// <summary>True while RunFrame runs.</summary>
        public static bool InFrame { get; private set; }

        /// <summary>True during the WaitForEndOfFrame phase of a frame.</summary>
        internal static bool InEndOfFrame { get; private set; }

        // ---- Host API ----

        /// <summary>From now until EndSceneLoad, new objects and AddComponent call nothing on the scripts.</summary>
        public static void BeginSceneLoad() => loading = true;

        /// <summary>Calls Awake then OnEnable on every behaviour of every object active in hierarchy, in
        /// creation order; inactive objects get Awake when they are first activated.</summary>
        public static void EndSceneLoad()
        {
            loading = false;
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (!b.destroyed && !b.gameObject.isAsset && b.gameObject.activeInHierarchy)
                {
                    ActivateBehaviour(b);
                }
            }
        }

        /// <summary>Makes the object and its children (present and future) an asset: out of the scene,
        /// no lifecycle calls, only a template for Instantiate.</summary>
        public static void MarkAsPrefab(GameObject go)
        {
            go.markedAsPrefab = true;
        }

        /// <summary>One frame: Time advances by deltaTime (scaled by Time.timeScale for game time), then
        /// pending Start, Update, coroutines and Invoke, OnLateTick, LateUpdate,
        /// WaitForEndOfFrame coroutines, due Destroy calls; then the input of this frame is cleared.</summary>
        public static void RunFrame(float deltaTime)
        {
            if (InFrame)
            {
                throw new InvalidOperationException("RunFrame called from inside a frame");
            }
            InFrame = true;
            try
            {
                Time.Advance(Math.Max(0f, deltaTime));
                Input.BeginFrame();
                foreach (MonoBehaviour b in behaviours.ToArray())
                {
                    if (IsRunnable(b) && !b.started)
                    {
                        b.started = true;
                        Call(b, "Start");
                    }
                }
                // Unlike Unity, no FixedUpdate or physics step runs in a frame; scripts receive
                // only the messages sent in this method.
                CallOnStarted("Update");
                Coroutines.ResumeAll(false);
                Coroutines.RunInvokes();
                RaiseLateTick();
                CallOnStarted("LateUpdate");
                InEndOfFrame = true;
                Coroutines.ResumeAll(true);
                InEndOfFrame = false;
                ProcessDestroys();
            }
            finally
            {
                InEndOfFrame = false;
                Input.EndFrame();
                InFrame = false;
            }
        }

        /// <summary>Calls OnApplicationPause(paused) on every active and enabled behaviour.</summary>
        public static void SetApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (IsRunnable(b))
                {
                    Call(b, "OnApplicationPause", paused);
                }
            }
        }

        /// <summary>For tests: forgets every object (scene and prefabs) without calling scripts, and clears
        /// coroutines, Invoke, pending Destroy, time, input and the OnLateTick subscribers.</summary>
        /// <summary>Raised by Reset, so that stand-ins with a process-wide instance start anew.</summary>
        public static event System.Action OnReset;

        public static void Reset()
        {
            OnReset?.Invoke();
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                {
                    c.destroyed = true;
                }
            }
            objects.Clear();
            behaviours.Clear();
            pendingDestroys.Clear();
            Coroutines.Clear();
            Time.Reset();
            Input.Reset();
            OnLateTick = null;
            loading = false;
            InFrame = false;
            InEndOfFrame = false;
        }

        // ---- Registry ----

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void RegisterBehaviour(MonoBehaviour b) => behaviours.Add(b);

        /// <summary>Live scene objects (prefabs excluded), in creation order.</summary>
        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.isAsset)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Component> SceneComponents(bool includeInactive)
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        // ---- Lifecycle ----

        private static bool IsRunnable(MonoBehaviour b)
        {
            return !b.destroyed && b.onEnableCalled && b.isActiveAndEnabled && !b.gameObject.isAsset;
        }

        private static void CallOnStarted(string method)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (b.started && IsRunnable(b))
                {
                    Call(b, method);
                }
            }
        }

        private static void RaiseLateTick()
        {
            Action<float, float> handlers = OnLateTick;
            if (handlers == null)
            {
                return;
            }
            foreach (Action<float, float> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(Time.deltaTime, Time.unscaledDeltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void ActivateBehaviour(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (!b.destroyed && b.enabled && !b.onEnableCalled && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Call(b, "OnEnable");
            }
        }

        internal static void OnComponentAdded(Component c)
        {
            if (c is MonoBehaviour b && !loading && !b.gameObject.isAsset && b.gameObject.activeInHierarchy)
            {
                ActivateBehaviour(b);
            }
        }

        internal static void OnBehaviourEnabledChanged(Behaviour behaviour)
        {
            if (!(behaviour is MonoBehaviour b) || loading || b.destroyed || !b.awoken || b.gameObject.isAsset)
            {
                return;
            }
            if (b.enabled && !b.onEnableCalled && b.gameObject.activeInHierarchy)
            {
                b.onEnableCalled = true;
                Call(b, "OnEnable");
            }
            else if (!b.enabled && b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Call(b, "OnDisable");
            }
        }

        internal static void OnHierarchyActiveChanged(GameObject go, bool nowActive)
        {
            if (loading || go.isAsset)
            {
                return;
            }
            if (nowActive)
            {
                ActivateTree(go);
            }
            else
            {
                DeactivateTree(go);
            }
        }

        private static void ActivateTree(GameObject go)
        {
            if (go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed && go.activeInHierarchy)
                {
                    ActivateBehaviour(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActivateTree(child.gameObject);
                }
            }
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    if (b.onEnableCalled)
                    {
                        b.onEnableCalled = false;
                        Call(b, "OnDisable");
                    }
                    Coroutines.StopAll(b);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    DeactivateTree(child.gameObject);
                }
            }
        }

        // ---- Destroy ----

        internal static void ScheduleDestroy(Object target, float delay)
        {
            pendingDestroys.Add((target, Time.timeAsDouble + Math.Max(0f, delay)));
        }

        private static void ProcessDestroys()
        {
            double now = Time.timeAsDouble;
            var due = new List<Object>();
            for (int i = 0; i < pendingDestroys.Count; i++)
            {
                if (pendingDestroys[i].time <= now + 1e-9)
                {
                    due.Add(pendingDestroys[i].target);
                    pendingDestroys.RemoveAt(i);
                    i--;
                }
            }
            foreach (Object target in due)
            {
                if (!Object.IsNull(target))
                {
                    DestroyNow(target);
                }
            }
        }

        internal static void DestroyNow(Object target)
        {
            switch (target)
            {
                case GameObject go:
                    if (go.activeInHierarchy)
                    {
                        OnHierarchyActiveChanged(go, false);
                    }
                    bool calls = !loading && !go.isAsset;
                    DestroyTree(go, calls);
                    if (go.transform.parentTransform != null)
                    {
                        ListRef.Remove(go.transform.parentTransform.children, go.transform);
                    }
                    go.transform.parentTransform = null;
                    break;
                case Transform _:
                    Debug.LogError("Destroying the Transform component is not allowed; destroy the GameObject instead");
                    break;
                case Component c:
                    if (c is MonoBehaviour b)
                    {
                        if (b.onEnableCalled)
                        {
                            b.onEnableCalled = false;
                            Call(b, "OnDisable");
                        }
                        ForgetBehaviour(b, !loading && !b.gameObject.isAsset);
                    }
                    c.destroyed = true;
                    ListRef.Remove(c.gameObject.components, c);
                    break;
                default:
                    target.destroyed = true;
                    break;
            }
        }

        private static void DestroyTree(GameObject go, bool calls)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b)
                {
                    ForgetBehaviour(b, calls);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            ListRef.Remove(objects, go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject, calls);
            }
        }

        private static void ForgetBehaviour(MonoBehaviour b, bool callOnDestroy)
        {
            Coroutines.StopAll(b);
            Coroutines.CancelInvokes(b);
            if (callOnDestroy && b.awoken && !b.destroyed)
            {
                Call(b, "OnDestroy");
            }
            ListRef.Remove(behaviours, b);
        }

        // ---- Calling scripts ----

        /// <summary>Calls a parameterless message (or one taking the argument) declared on the most derived
        /// script type that has it, private ones included; exceptions are logged, as Unity does.</summary>
        internal static object Call(MonoBehaviour b, string method, object arg = null)
        {
            MethodInfo info = FindMethod(b.GetType(), method, arg == null ? 0 : 1);
            if (info == null)
            {
                return null;
            }
            object result = Invoke(b, info, arg);
            if (result is IEnumerator routine && (method == "Start" || method == "OnApplicationPause"))
            {
                Coroutines.Start(b, routine, null);
            }
            return result;
        }

        /// <summary>Calls the named method, with the argument if it takes one.</summary>
        internal static object CallByName(MonoBehaviour b, string method, object arg)
        {
            Type type = b.GetType();
            MethodInfo info = arg == null
                ? FindMethod(type, method, 0) ?? FindMethod(type, method, 1)
                : FindMethod(type, method, 1) ?? FindMethod(type, method, 0);
            if (info == null)
            {
                Debug.LogError($"Method '{method}' not found on {b.GetType().Name}");
                return null;
            }
            return Invoke(b, info, arg);
        }

        private static object Invoke(MonoBehaviour b, MethodInfo info, object arg)
        {
            try
            {
                return info.Invoke(b, info.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        private static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (methodCache.TryGetValue(key, out MethodInfo cached))
            {
                return cached;
            }
            MethodInfo found = null;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    if (m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methodCache[key] = found;
            return found;
        }
    }
}
