// Stand-in for the Unity engine's player loop, Time and Debug: the host's handle that steps frames in game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal const float FrameTime = 0.02f;
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Component> s_Comps = new List<Component>();
        internal static readonly List<ScriptableObject> Assets = new List<ScriptableObject>();
        static readonly List<Component> s_StartQueue = new List<Component>();
        static readonly List<(Object obj, double due)> s_Destroys = new List<(Object, double)>();
        static readonly List<(MonoBehaviour target, string method, double due)> s_Invokes = new List<(MonoBehaviour, string, double)>();
        static readonly Dictionary<int, Action> s_Scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static int s_PendingScene = -1;
        static bool s_Loading;

        public static event Action Resetting;

        public static event Action FrameStepped;

        public static readonly List<Exception> Errors = new List<Exception>();

        public static IReadOnlyList<GameObject> Objects => s_Objects;

        public static int ActiveScene { get; private set; } = -1;

        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null)
                {
                    go.DestroyNow();
                }
            }
            foreach (GameObject go in s_Objects)
            {
                go.m_Destroyed = true;
                go.m_Components.ForEach(c => c.m_Destroyed = true);
            }
            Assets.ForEach(a => a.m_Destroyed = true);
            s_Objects.Clear();
            s_Comps.Clear();
            Assets.Clear();
            s_StartQueue.Clear();
            s_Destroys.Clear();
            s_Invokes.Clear();
            s_Scenes.Clear();
            s_PendingScene = -1;
            s_Loading = false;
            ActiveScene = -1;
            Errors.Clear();
            Coroutines.Clear();
            Physics2D.Clear();
            Time.Clear();
            Object.ResetIds();
            Resetting?.Invoke();
        }

        public static void RegisterScene(int buildIndex, Action builder) => s_Scenes[buildIndex] = builder;

        public static void LoadScene(int buildIndex)
        {
            if (!s_Scenes.TryGetValue(buildIndex, out Action builder))
            {
                // An index with no registered builder throws ArgumentException here, at the end of
                // the Step that picked up the request; Unity instead logs an error when a scene is
                // not in the build settings and loads nothing.
                throw new ArgumentException("No scene registered for build index " + buildIndex);
            }
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_DontDestroy)
                {
                    go.DestroyNow();
                }
            }
            ActiveScene = buildIndex;
            s_Loading = true;
            try
            {
                builder();
            }
            finally
            {
                s_Loading = false;
            }
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.m_Parent == null && go.m_Active)
                {
                    Propagate(go, true);
                }
            }
        }

        internal static void RequestScene(int buildIndex) => s_PendingScene = buildIndex;

        public static void Step()
        {
            Time.BeginFrame();
            RunStarts();
            Time.s_FixedAccum += Time.s_Delta;
            while (Time.s_FixedAccum >= Time.fixedDeltaTime - 1e-6)
            {
                Time.s_FixedAccum -= Time.fixedDeltaTime;
                Time.s_InFixed = true;
                Dispatch("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Coroutines.Resume(typeof(WaitForFixedUpdate));
                Time.s_InFixed = false;
            }
            RunStarts();
            Dispatch("Update");
            Guard(FrameStepped);
            Coroutines.Resume(null);
            RunInvokes();
            Dispatch("LateUpdate");
            Coroutines.Resume(typeof(WaitForEndOfFrame));
            for (int pass = 0; pass < 8 && s_Destroys.Exists(d => d.due <= Time.s_Time + 1e-6); pass++)
            {
                var due = s_Destroys.FindAll(d => d.due <= Time.s_Time + 1e-6);
                s_Destroys.RemoveAll(d => d.due <= Time.s_Time + 1e-6);
                due.ForEach(d => Object.DestroyImmediate(d.obj));
            }
            if (s_PendingScene >= 0)
            {
                int index = s_PendingScene;
                s_PendingScene = -1;
                LoadScene(index);
            }
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3); n > 0; n--)
            {
                Step();
            }
        }

        public static void Pause(float seconds)
        {
            Broadcast("OnApplicationPause", true);
            // The device's own clock goes on too, for the scripts that read the date.
            System.Threading.Thread.Sleep(TimeSpan.FromSeconds(seconds));
            Time.s_Unscaled += seconds;
            Broadcast("OnApplicationPause", false);
        }

        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
        }

        static void Broadcast(string message, object arg)
        {
            foreach (Component c in s_Comps.ToArray())
            {
                if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy)
                {
                    Send(c, message, arg);
                }
            }
        }

        static void Guard(Action action)
        {
            foreach (Delegate d in action?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try
                {
                    ((Action)d)();
                }
                catch (Exception e)
                {
                    Report(e);
                }
            }
        }

        static void RunStarts()
        {
            foreach (Component c in s_StartQueue.ToArray())
            {
                if (c.m_Destroyed || c.m_Started)
                {
                    s_StartQueue.Remove(c);
                }
                else if (c.m_EnabledCalled)
                {
                    s_StartQueue.Remove(c);
                    RunStart(c);
                }
            }
        }

        static void RunStart(Component c)
        {
            c.m_Started = true;
            if (!Dying(c))
            {
                Send(c, "Start");
            }
        }

        // Destroyed at the end of this frame: such an object gets no Start and no Update, as on the engine.
        static bool Dying(Component c) => s_Destroys.Exists(d => d.due <= Time.s_Time + 1e-6 && (ReferenceEquals(d.obj, c) || ReferenceEquals(d.obj, c.gameObject)));

        static void Dispatch(string message)
        {
            foreach (Component c in s_Comps.ToArray())
            {
                if (c.m_EnabledCalled && !c.m_Destroyed && Method(c.GetType(), message) != null && !Dying(c))
                {
                    if (!c.m_Started)
                    {
                        RunStart(c);
                    }
                    if (c.m_EnabledCalled && !c.m_Destroyed)
                    {
                        Send(c, message);
                    }
                }
            }
        }

        // Awake on the first activation in hierarchy, then OnEnable when enabled.
        internal static void Activate(Component c)
        {
            if (c.m_Destroyed || s_Loading)
            {
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Send(c, "Awake");
            }
            if (!c.m_EnabledCalled && !c.m_Destroyed && (!(c is Behaviour b) || b.m_Enabled) && c.m_GameObject.activeInHierarchy)
            {
                c.m_EnabledCalled = true;
                if (!c.m_Started)
                {
                    s_StartQueue.Add(c);
                }
                Send(c, "OnEnable");
            }
        }

        internal static void Deactivate(Component c, bool stopCoroutines = true)
        {
            if (c.m_EnabledCalled)
            {
                c.m_EnabledCalled = false;
                Send(c, "OnDisable");
            }
            if (stopCoroutines && c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
            }
        }

        // Runs activation (or deactivation) over an object and its active descendants, parents first.
        internal static void Propagate(GameObject go, bool on)
        {
            if (s_Loading && on)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (on != go.activeInHierarchy || go.m_Destroyed)
                {
                    return;
                }
                if (on)
                {
                    Activate(c);
                }
                else
                {
                    Deactivate(c);
                }
            }
            foreach (Transform t in go.transform.m_Children.ToArray())
            {
                if (t.gameObject.m_Active && t.m_Parent == go.transform)
                {
                    Propagate(t.gameObject, on);
                }
            }
        }

        internal static void Forget(Component c)
        {
            s_Invokes.RemoveAll(i => i.target == c);
            if (c is MonoBehaviour mb)
            {
                Coroutines.StopAll(mb);
            }
        }

        internal static void QueueDestroy(Object obj, float t) => s_Destroys.Add((obj, Time.s_Time + t));

        internal static void Invoke(MonoBehaviour target, string method, float time) => s_Invokes.Add((target, method, Time.s_Time + time));

        static void RunInvokes()
        {
            var due = s_Invokes.FindAll(i => i.due <= Time.s_Time + 1e-6);
            due.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (var i in due)
            {
                if (s_Invokes.Remove(i) && !i.target.m_Destroyed)
                {
                    Send(i.target, i.method);
                }
            }
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (!s_Methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                    && t != typeof(Component) && t != typeof(ScriptableObject); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                s_Methods[(type, name)] = found;
            }
            return found;
        }

        // Calls a message method found by name (public or private); an IEnumerator result runs as a coroutine.
        internal static void Send(Object target, string message, object arg = null)
        {
            MethodInfo m = Method(target.GetType(), message);
            if (m == null)
            {
                return;
            }
            try
            {
                object result = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("[engine] " + e);
        }
    }

    public static class Time
    {
        internal static double s_Time, s_Unscaled, s_FixedAccum;
        internal static float s_Delta, s_UnscaledDelta;
        internal static int s_Frame;
        internal static bool s_InFixed;

        /// <summary>
        /// Always reads the frame clock, even inside FixedUpdate, whereas Unity's Time.time returns
        /// fixedTime when called from FixedUpdate.
        /// </summary>
        public static float time => (float)s_Time;

        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_Delta;

        public static float unscaledTime => (float)s_Unscaled;

        public static float unscaledDeltaTime => s_UnscaledDelta;

        public static int frameCount => s_Frame;

        public static float fixedDeltaTime { get; set; } = Engine.FrameTime;

        public static float timeScale { get; set; } = 1f;

        internal static void BeginFrame()
        {
            s_Frame++;
            // Every frame lasts exactly FrameTime (0.02 s) scaled by timeScale, so one Step at
            // timeScale 0.5 adds 0.01 s to time; Unity measures the real time between frames and
            // caps it with maximumDeltaTime.
            s_Delta = Engine.FrameTime * timeScale;
            s_UnscaledDelta = Engine.FrameTime;
            s_Time += s_Delta;
            s_Unscaled += Engine.FrameTime;
        }

        internal static void Clear()
        {
            s_Time = s_Unscaled = s_FixedAccum = 0;
            s_Delta = s_UnscaledDelta = 0f;
            s_Frame = 0;
            s_InFixed = false;
            fixedDeltaTime = Engine.FrameTime;
            timeScale = 1f;
        }
    }

    // The game's log goes nowhere in the host; exceptions are reported as the engine's errors.
    public static class Debug
    {
        public static void Log(object message)
        {
        }

        public static void LogWarning(object message)
        {
        }

        public static void LogError(object message)
        {
        }

        public static void LogFormat(string format, params object[] args)
        {
        }

        public static void LogException(Exception exception) => Engine.Report(exception);

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }
    }
}
