// Stand-in for Unity's player loop and scene loader: the game clock, the frame pump (Start, Update,
// Invoke, coroutines, tweens, end of frame, delayed Destroy), scenes built by registered builders,
// and a player's click. host/ and the tests play Unity's part through this class.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 0.05f;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<Type, MethodInfo[]> hooks = new Dictionary<Type, MethodInfo[]>();

        // A scene asked for by Application.LoadLevel, loaded at the end of the frame.
        internal static string sceneToLoad;
        // Frames run so far; the clock is derived from it so it never drifts.
        internal static long frame;
        // True from the start of a frame until its end-of-frame waits run.
        internal static bool beforeEndOfFrame;
        // Above zero while a scene builder or Instantiate runs: Awake waits until it is done.
        internal static int holdAwake;
        // Every MonoBehaviour on a GameObject, in creation order.
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> toDestroy = new List<Object>();

        public static List<GameObject> Roots { get; } = new List<GameObject>();

        internal static event Action Tick;

        // The game clock in seconds.
        internal static double Now
        {
            get { return frame * (double)Step; }
        }

        public static void AddScene(string name, Action build)
        {
            scenes[name] = build;
        }

        // Destroys the current scene (what it left in the frame's lists dies with it), builds the
        // new one with Awake held back, then wakes the active objects in creation order, depth first.
        public static void LoadScene(string name)
        {
            sceneToLoad = null;
            foreach (GameObject root in Roots.ToArray())
            {
                DestroyNow(root);
            }
            holdAwake++;
            try
            {
                scenes[name]();
            }
            finally
            {
                holdAwake--;
            }
            foreach (GameObject root in Roots.ToArray())
            {
                Wake(root);
            }
        }

        public static void Frame()
        {
            frame++;
            beforeEndOfFrame = true;

            // Start runs once, before a behaviour's first Update; ones woken meanwhile join in.
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.awoken && !b.started && Live(b))
                {
                    b.started = true;
                    Call(b, Hooks(b.GetType())[1]);
                }
            }
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (b.started && Live(b))
                {
                    Call(b, Hooks(b.GetType())[2]);
                }
            }

            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.target.destroyed)
                {
                    invokes.Remove(inv);
                }
                else if (inv.due <= Now + 1e-6)
                {
                    invokes.Remove(inv);
                    Call(inv.target, Find(inv.target.GetType(), inv.method));
                }
            }

            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.Dead && !c.atEndOfFrame && c.Ready())
                {
                    c.Advance();
                }
            }

            try
            {
                Tick?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }

            beforeEndOfFrame = false;
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.Dead && c.atEndOfFrame && c.Ready())
                {
                    c.Advance();
                }
            }
            coroutines.RemoveAll(c => c.Dead);

            foreach (Object o in toDestroy.ToArray())
            {
                DestroyNow(o);
            }
            toDestroy.Clear();
            behaviours.RemoveAll(b => b.destroyed);

            if (sceneToLoad != null)
            {
                LoadScene(sceneToLoad);
            }
        }

        // Runs frames until the clock has moved that far, at least one.
        public static void Wait(float seconds)
        {
            double end = Now + seconds - 1e-6;
            do
            {
                Frame();
            }
            while (Now < end);
        }

        // A player's click: only a button shown on screen and interactable reacts. An exception in
        // a listener is logged, as Unity's event system does.
        public static bool Click(UnityEngine.UI.Button button)
        {
            if (!button.gameObject.activeInHierarchy || !button.interactable)
            {
                return false;
            }
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        internal static void Invoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(new Invocation { target = target, method = method, due = Now + delay });
        }

        internal static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                go.transform.Detach();
                Kill(go);
                return;
            }
            if (o is Component c)
            {
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        static void Kill(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                Kill(child.gameObject);
            }
        }

        // Awake, once, for every component of an object active in the hierarchy and its children.
        internal static void Wake(GameObject go)
        {
            if (holdAwake > 0 || go.destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken && !b.destroyed && go.activeInHierarchy)
                {
                    b.awoken = true;
                    Call(b, Hooks(b.GetType())[0]);
                }
            }
            for (int i = 0; i < go.transform.children.Count; i++)
            {
                Wake(go.transform.children[i].gameObject);
            }
        }

        // Stops the coroutines of every behaviour under an object that has just gone inactive.
        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour b)
                {
                    b.StopOwnCoroutines();
                }
            }
            foreach (Transform child in go.transform.children)
            {
                Deactivated(child.gameObject);
            }
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.destroyed && b.gameObject.activeInHierarchy;
        }

        // Calls a method of the behaviour if it has it; an exception is logged and the frame goes
        // on, as in Unity.
        static void Call(MonoBehaviour b, MethodInfo m)
        {
            if (m == null)
            {
                return;
            }
            try
            {
                m.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        // The behaviour class's Awake, Start and Update, each null when it has none.
        static MethodInfo[] Hooks(Type type)
        {
            if (!hooks.TryGetValue(type, out MethodInfo[] found))
            {
                found = new MethodInfo[] { Find(type, "Awake"), Find(type, "Start"), Find(type, "Update") };
                hooks[type] = found;
            }
            return found;
        }

        static MethodInfo Find(Type type, string name)
        {
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }
    }
}
