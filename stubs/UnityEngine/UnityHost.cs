// Stand-in for the Unity player loop: the one entry that a host (the example, the tests) drives. It
// runs frames as Unity does (Start, FixedUpdate and physics contacts, Update, coroutines, LateUpdate,
// pending destroys, then a pending scene load) and records what the engine hands to the device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class UnityHost
    {
        /// <summary>Length of one frame in unscaled seconds.</summary>
        public static float FrameTime = 0.02f;
        /// <summary>What the game handed to the device: store pages, quit, analytics events, one-shot sounds.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> AnalyticsEvents =
            new List<KeyValuePair<string, IDictionary<string, object>>>();
        public static readonly List<AudioClip> OneShots = new List<AudioClip>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static double time, fixedTime;
        internal static float deltaTime;
        internal static bool inFixedStep;
        internal static string sceneName = "";
        internal static string pendingScene;
        static int frame;
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        sealed class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public double until;
            public int steppedFrame;
            public bool done;
        }

        /// <summary>A prefab: it gets no messages and GameObject.Find does not see it.</summary>
        public static GameObject Prefab(string name, Transform parent = null)
        {
            var go = new GameObject(name, true);
            if (!(parent is null)) go.transform.SetParentRaw(parent);
            return go;
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += FrameTime) Frame();
        }

        public static void Frame()
        {
            deltaTime = FrameTime * Time.timeScale;
            time += deltaTime;
            Send(null);
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                inFixedStep = true;
                Send("FixedUpdate");
                Physics.Step();
                inFixedStep = false;
            }
            Send("Update");
            foreach (var r in routines.ToArray())
                if (!r.done && r.steppedFrame != frame && time + 1e-6 >= r.until) Step(r);
            Send("LateUpdate");
            foreach (var d in doomed.ToArray())
                if (d.Value <= time + 1e-6)
                {
                    doomed.Remove(d);
                    DestroyNow(d.Key);
                }
            if (pendingScene != null) LoadPendingScene();
            frame++;
        }

        /// <summary>Destroys everything and clears the engine's state, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (go.transform.parent is null) DestroyNow(go);
            objects.Clear();
            routines.Clear();
            doomed.Clear();
            pendingScene = null;
            sceneName = "";
            time = fixedTime = 0;
            Time.timeScale = 1;
            SceneManager.Reset();
            PlayerPrefs.DeleteAll();
            Application.systemLanguage = SystemLanguage.English;
            Input.mousePosition = Vector3.zero;
            OpenedUrls.Clear();
            QuitRequested = false;
            AnalyticsEvents.Clear();
            OneShots.Clear();
            Physics.contacts.Clear();
            CnControls.CnInputManager.Reset();
            AppodealAds.Unity.Api.Appodeal.Reset();
            Purchasing.UnityPurchasing.Approve = false;
        }

        static void Send(string message)
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.live || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || !mb.live) continue;
                    if (!mb.started)
                    {
                        mb.started = true;
                        Invoke(mb, "Start");
                    }
                    if (message != null && mb.live) Invoke(mb, message);
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name) { found = m; break; }
            return methods[key] = found;
        }

        /// <summary>Calls a message on a script, private methods too, with the exception it throws.</summary>
        internal static void Invoke(MonoBehaviour mb, string name, params object[] args)
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) return;
            // The exception is rethrown out of Frame, so the rest of that frame is skipped: the
            // later scripts, coroutines, destroys and scene load. Unity instead logs an exception
            // thrown by a script message and goes on with the other scripts and later frames.
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void Wake(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && go.activeInHierarchy) WakeBehaviour(mb);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf && go.activeInHierarchy) Wake(child.gameObject);
        }

        internal static void WakeBehaviour(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Serialization.FillNulls(mb, 0);
                Invoke(mb, "Awake");
            }
            if (mb.enabled && !mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.live = true;
                Invoke(mb, "OnEnable");
            }
        }

        internal static void Sleep(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb) Disable(mb);
            foreach (var child in go.transform.children.ToArray()) Sleep(child.gameObject);
        }

        static void Disable(MonoBehaviour mb)
        {
            StopCoroutines(mb, null);
            if (!mb.live) return;
            mb.live = false;
            Invoke(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || !mb.go.live || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled && !mb.live)
            {
                mb.live = true;
                Invoke(mb, "OnEnable");
            }
            else if (!mb.enabled && mb.live)
            {
                mb.live = false;
                Invoke(mb, "OnDisable");
            }
        }

        internal static void DestroyLater(Object obj, float delay)
        {
            if (!(obj is null)) doomed.Add(new KeyValuePair<Object, double>(obj, time + delay));
        }

        /// <summary>
        /// This destroys without ever sending OnDestroy to the scripts. Unity calls OnDestroy on
        /// each script that has been awoken when it or its game object is destroyed.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.live) Sleep(go);
                go.transform.SetParentRaw(null);
                MarkDestroyed(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) Disable(mb);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var c in go.components) c.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        static void LoadPendingScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (var go in objects.ToArray())
                if (!go.destroyed && go.transform.parent is null && !go.kept) DestroyNow(go);
            sceneName = name;
            SceneManager.RaiseLoaded(name);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = owner, name = name };
            r.stack.Push(routine);
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        /// <summary>Runs a coroutine to its next yield: null waits a frame, WaitForSeconds scaled time.</summary>
        static void Step(Routine r)
        {
            r.steppedFrame = frame;
            while (r.stack.Count > 0)
            {
                var top = r.stack.Peek();
                bool more = top.MoveNext();
                if (r.done) return;
                if (!more)
                {
                    r.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    r.stack.Push(nested);
                    continue;
                }
                // A yielded IEnumerator is run as a nested step above, and WaitForSeconds waits in
                // scaled time. Any other yielded value resumes on the next frame, including the
                // Coroutine that StartCoroutine returns. In Unity, yielding a Coroutine waits
                // until that coroutine has finished.
                r.until = top.Current is WaitForSeconds wait ? time + wait.seconds : 0;
                return;
            }
            r.done = true;
            routines.Remove(r);
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (var r in routines.ToArray())
                if (ReferenceEquals(r.owner, owner) && (name == null || r.name == name))
                {
                    r.done = true;
                    routines.Remove(r);
                }
        }
    }
}
