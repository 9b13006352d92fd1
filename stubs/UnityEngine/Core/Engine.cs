// Stand-in for the Unity engine: the player loop. Objects' lifetime, the messages MonoBehaviours
// receive by name (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy),
// coroutines, Invoke and the fixed-step frame: time never follows the wall clock, so every run
// repeats itself. The host drives it with Frame() and Run(seconds).
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The length of one frame in unscaled seconds.</summary>
        public const float FrameTime = 0.02f;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        private static readonly List<Action> nextFrame = new List<Action>();
        private static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static int building;
        private static float fixedAccumulator;

        private sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        /// <summary>Exceptions thrown by scripts' messages and coroutines, logged and passed over as Unity does.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        internal static bool BuildingAsset { get; private set; }

        /// <summary>Where the saved game (PlayerPrefs) and the asset bundles are.</summary>
        public static void Configure(string persistentDataPath, string streamingAssetsPath)
        {
            Application.persistentDataPath = persistentDataPath;
            Application.streamingAssetsPath = streamingAssetsPath;
        }

        /// <summary>Forgets every object, scene and timer: a fresh player, for the next run in the same process.</summary>
        public static void Reset()
        {
            // As the player quits: every object disabled and destroyed, so no handler outlives it.
            foreach (GameObject go in objects.ToList())
                DestroyNow(go);
            // Unity sends OnApplicationQuit to scripts before quitting; this reset sends none,
            // only the OnDisable and OnDestroy that the destruction above raises.
            objects.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            nextFrame.Clear();
            invokes.Clear();
            Exceptions.Clear();
            Time.time = Time.realtimeSinceStartup = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
            fixedAccumulator = 0f;
            // Unity seeds Random from a different value at each launch; this stub restarts it from
            // a fixed seed, so every run draws the same numbers.
            Random.rng = new System.Random(1);
        }

        public static T AsAsset<T>(Func<T> build)
        {
            bool was = BuildingAsset;
            BuildingAsset = true;
            try
            {
                return build();
            }
            finally
            {
                BuildingAsset = was;
            }
        }

        internal static void BuildScene(Action build)
        {
            int first = objects.Count;
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            foreach (GameObject go in objects.Skip(first).ToList())
                if (go.activeInHierarchy)
                    foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                        Wake(mb);
        }

        internal static void Register(GameObject go) => objects.Add(go);

        /// <summary>A destroyed object leaves the list at once.</summary>
        internal static IEnumerable<GameObject> LiveObjects() => objects;

        /// <summary>Runs the action once, at the start of the next frame.</summary>
        public static void NextFrame(Action action) => nextFrame.Add(action);

        #region Messages
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= argCount)
                        .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                methods[key] = found;
            }
            return found;
        }

        /// <summary>Calls a message by name, as Unity does; an IEnumerator result runs as a coroutine.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, args.Length);
            if (m == null)
                return false;
            try
            {
                object result = m.Invoke(mb, args.Take(m.GetParameters().Length).ToArray());
                // Unity runs only some messages, Start among them, as coroutines and logs an error
                // for an Update that returns IEnumerator; here any message whose result is an
                // IEnumerator starts a coroutine while the object is active in the hierarchy.
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy)
                    StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        /// <summary>Calls a method of that name on every live, active and enabled MonoBehaviour, as PUN delivers its callbacks.</summary>
        public static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour mb in Behaviours().Where(b => b.isActiveAndEnabled).ToList())
                if (!mb.destroyed)
                    Call(mb, method, args);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(g => g.components).OfType<MonoBehaviour>()
                .Where(b => !b.destroyed && b.awoken).ToList();
        }
        #endregion

        #region Lifetime
        private static bool Live(GameObject go) => !go.isAsset && building == 0 && go.activeInHierarchy;

        private static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed)
                return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", Array.Empty<object>());
            }
            if (!mb.destroyed && mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                Call(mb, "OnEnable", Array.Empty<object>());
            }
        }

        private static void Sleep(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled)
                return;
            mb.onEnableCalled = false;
            Call(mb, "OnDisable", Array.Empty<object>());
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb && Live(c.gameObject))
                Wake(mb);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken)
                return;
            if (mb.enabled)
                Wake(mb);
            else
                Sleep(mb);
        }

        /// <summary>The behaviours of a hierarchy that are running now, before a change of activation.</summary>
        internal static List<MonoBehaviour> ActiveBehaviours(GameObject go)
        {
            return go.GetComponentsInChildren<MonoBehaviour>(true).Where(b => b.onEnableCalled).ToList();
        }

        internal static void ActivationChanged(GameObject go, List<MonoBehaviour> before)
        {
            if (go.isAsset || building > 0)
                return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (mb.gameObject.activeInHierarchy)
                    Wake(mb);
                else if (before.Contains(mb))
                {
                    Sleep(mb);
                    coroutines.RemoveAll(c => c.owner == mb);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add((obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList())
                    DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToList())
                    DestroyComponent(c);
                go.transform.Detach();
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Sleep(mb);
                if (mb.awoken)
                    Call(mb, "OnDestroy", Array.Empty<object>());
                coroutines.RemoveAll(k => k.owner == mb);
                invokes.RemoveAll(i => i.owner == mb);
            }
            c.destroyed = true;
        }
        #endregion

        #region Coroutines and Invoke
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co)
        {
            if (co.owner == owner && coroutines.Remove(co))
                co.done = true;
        }

        private static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || co.owner.destroyed)
            {
                co.done = true;
                coroutines.Remove(co);
                return;
            }
            object y = co.routine.Current;
            co.waitFrame = Time.frameCount;
            if (y is IEnumerator nested)
                y = StartCoroutine(co.owner, nested);
            else if (y is WaitForSeconds w)
                co.waitUntil = Time.time + w.seconds;
            else if (y is WaitForSecondsRealtime r)
                co.waitUntil = Time.realtimeSinceStartup + r.seconds;
            co.waitingOn = y;
        }

        private enum Phase { Fixed, Update, EndOfFrame }

        private static bool Ready(Coroutine co, Phase phase)
        {
            object y = co.waitingOn;
            switch (y)
            {
                case WaitForFixedUpdate _:
                    return phase == Phase.Fixed;
                case WaitForEndOfFrame _:
                    return phase == Phase.EndOfFrame;
            }
            if (phase != Phase.Update)
                return false;
            switch (y)
            {
                case WaitForSeconds _:
                    return Time.time >= co.waitUntil && Time.frameCount > co.waitFrame;
                case WaitForSecondsRealtime _:
                    return Time.realtimeSinceStartup >= co.waitUntil && Time.frameCount > co.waitFrame;
                case Coroutine other:
                    return other.done;
                case AsyncOperation op:
                    return op.isDone;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                default:
                    return Time.frameCount > co.waitFrame;
            }
        }

        private static void ResumeCoroutines(Phase phase)
        {
            foreach (Coroutine co in coroutines.ToList())
                if (!co.done && coroutines.Contains(co) && Ready(co, phase))
                    Step(co);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = Time.time + delay });
        }

        private static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(i => Time.time >= i.at).ToList())
            {
                invokes.Remove(i);
                // A method name that matches nothing is passed over in silence here, where Unity
                // logs an error that the invoked method couldn't be called.
                if (!i.owner.destroyed && i.owner.isActiveAndEnabled)
                    Call(i.owner, i.method, Array.Empty<object>());
            }
        }
        #endregion

        #region The frame
        private static void CallAll(string message)
        {
            // Behaviours are called in the order their objects were registered and then in their
            // components' order; Unity instead follows its script execution order settings, such
            // as DefaultExecutionOrder, which this stub never reads.
            foreach (MonoBehaviour mb in Behaviours())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled)
                    Call(mb, message, Array.Empty<object>());
        }

        private static void CallStarts()
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.destroyed && !mb.started && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start", Array.Empty<object>());
                }
            }
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = FrameTime;
            Time.realtimeSinceStartup += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (Action action in nextFrame.ToList())
            {
                nextFrame.Remove(action);
                action();
            }

            CallStarts();

            fixedAccumulator += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                // Unity also makes Time.time return Time.fixedTime inside FixedUpdate; this stub
                // changes only deltaTime for the fixed steps, so Time.time keeps the frame's value
                // there.
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                ResumeCoroutines(Phase.Fixed);
            }
            Time.deltaTime = frameDelta;

            CallStarts();
            CallAll("Update");
            ResumeCoroutines(Phase.Update);
            RunInvokes();
            CallAll("LateUpdate");
            ResumeCoroutines(Phase.EndOfFrame);

            foreach (var d in destroyQueue.Where(d => d.at <= Time.time).ToList())
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
        }

        /// <summary>Runs the frame loop for that many unscaled seconds.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
                Frame();
        }
        #endregion
    }
}
