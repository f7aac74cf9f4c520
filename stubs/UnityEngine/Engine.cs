// Stand-in for Unity's player loop (not a Unity type): the host and the tests run frames with Engine.Step/Run; also Time and Input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime { get { return 1f / 30f; } }
        // set by Application.Quit: the host ends its loop
        public static bool QuitRequested;
        // exceptions thrown by game code in messages, coroutines and invokes (printed, then the frame goes on, as in Unity)
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static double time;
        internal static int frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<Object> destroys = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        sealed class InvokeCall { public MonoBehaviour owner; public string method; public double at; public int frame; }

        // one frame: time moves on; Start, Update, due invokes and coroutines, deferred destroys; one-frame input cleared
        public static void Step()
        {
            frame++;
            time += FrameTime;
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            var snap = behaviours.ToArray();
            foreach (var mb in snap)
                if (Runnable(mb) && !mb.engStarted)
                {
                    mb.engStarted = true;
                    object r = CallReturning(mb, "Start");
                    if (r is IEnumerator e && Runnable(mb)) StartCoroutine(mb, e, null);
                }
            // Only Start and Update are sent each frame; unlike Unity's player loop, FixedUpdate
            // and LateUpdate are never called.
            foreach (var mb in snap) if (Runnable(mb) && mb.engStarted) Call(mb, "Update", null);
            foreach (var inv in invokes.ToArray())
                if (invokes.Contains(inv) && frame > inv.frame && time >= inv.at - 1e-6)
                {
                    invokes.Remove(inv);
                    if (Object.Alive(inv.owner) && !Call(inv.owner, inv.method, null))
                        Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                }
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (!(c.waitFor is null)) { if (c.waitFor.done) { c.waitFor = null; Advance(c); } continue; }
                if (!(c.waitWww is null) && !c.waitWww.isDone) continue;
                if (frame >= c.readyFrame && time >= c.readyTime - 1e-6) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
            var due = destroys.ToArray();
            destroys.Clear();
            foreach (var d in due) DestroyNow(d);
            Input.EndFrame();
        }

        // frames for that many seconds of game time (stops early once Application.Quit was called)
        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < n && !QuitRequested; i++) Step();
        }

        // Application.Quit: the live behaviours get OnApplicationQuit, as Unity sends it when the player quits
        internal static void SendApplicationQuit()
        {
            foreach (var mb in behaviours.ToArray())
                if (Object.Alive(mb) && mb.engAwoken && mb.gameObject.activeInHierarchy) Call(mb, "OnApplicationQuit", null);
        }

        // live scene objects without a parent, in creation order (for EventSystem)
        public static GameObject[] SceneRoots()
        {
            return objects.Where(o => Object.Alive(o) && o.transform.parent is null).ToArray();
        }

        // a fresh start for tests: every scene object destroyed at once, time, input, quit flag, random seed, caches, alerts reset
        public static void Reset()
        {
            foreach (var go in SceneRoots()) DestroyNow(go);
            foreach (var go in objects.ToArray()) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); Errors.Clear();
            time = 0; frame = 0; QuitRequested = false;
            Input.Reset();
            Random.Reseed();
            Resources.Reset();
            AndroidDevice.Reset();
        }

        static bool Runnable(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.engAwoken && mb.enabled && !(mb.gameObject is null) && mb.gameObject.activeInHierarchy;
        }

        // ---- messages ----

        // the first declaration from the most derived type down (any visibility), taking the arguments or none
        static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out var found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && (m.GetParameters().Length == argc || m.GetParameters().Length == 0))
                    {
                        if (found == null || m.GetParameters().Length == argc) found = m;
                    }
            methods[key] = found;
            return found;
        }

        // calls the message; false when there is no such method
        internal static bool Call(MonoBehaviour mb, string name, object[] args)
        {
            CallMethod(mb, name, args, out bool found);
            return found;
        }

        static object CallReturning(MonoBehaviour mb, string name) { return CallMethod(mb, name, null, out _); }

        static object CallMethod(MonoBehaviour mb, string name, object[] args, out bool found)
        {
            var m = Find(mb.GetType(), name, args?.Length ?? 0);
            found = m != null;
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
            catch (ArgumentException e) { Report(e); }
            return null;
        }

        internal static void Report(Exception e)
        {
            Errors.Add(e);
            Console.WriteLine("[exception] " + e);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.engAwoken)
            {
                mb.engAwoken = true;
                Call(mb, "Awake", null);
            }
            if (mb.enabled && !mb.engEnabled && !mb.destroyed && !(mb.gameObject is null) && mb.gameObject.activeInHierarchy)
            {
                mb.engEnabled = true;
                Call(mb, "OnEnable", null);
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.engEnabled) return;
            mb.engEnabled = false;
            Call(mb, "OnDisable", null);
        }

        static List<MonoBehaviour> Tree(GameObject go, List<MonoBehaviour> list)
        {
            foreach (var c in go.components) if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            foreach (var ch in go.transform.children.ToArray()) Tree(ch.gameObject, list);
            return list;
        }

        // the object's activeInHierarchy may have changed (SetActive, SetParent)
        internal static void ActiveChanged(GameObject go, bool was)
        {
            if (go.isAsset || Object.quiet > 0) return;
            bool now = go.activeInHierarchy;
            if (!was && now) Activate(go);
            else if (was && !now)
                foreach (var mb in Tree(go, new List<MonoBehaviour>()))
                {
                    Disable(mb);
                    StopAll(mb, true);
                }
        }

        // Awake (first time) and OnEnable for the active part of the tree
        internal static void Activate(GameObject go)
        {
            if (go.isAsset || !go.activeInHierarchy) return;
            foreach (var mb in Tree(go, new List<MonoBehaviour>()))
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.gameObject is null || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy) return;
            if (mb.enabled) Wake(mb); else Disable(mb);
        }

        // ---- destroying ----

        internal static void DestroyLater(Object obj)
        {
            if (Object.Alive(obj)) destroys.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                if (go.dying) return;
                go.dying = true;
                var parent = go.transform.parent;
                DestroyTree(go);
                if (!(parent is null)) parent.children.Remove(go.transform);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            go.dying = true;
            foreach (var c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
            foreach (var ch in go.transform.children.ToArray()) DestroyTree(ch.gameObject);
            go.transform.destroyed = true;
            go.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                StopAll(mb, true);
                Disable(mb);
                if (mb.engAwoken) Call(mb, "OnDestroy", null);
                StopAll(mb, true);
            }
            c.destroyed = true;
        }

        // ---- coroutines and invokes ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine parent)
        {
            if (routine is null) throw new NullReferenceException("routine is null");
            if (!Object.Alive(owner) || owner.gameObject.isAsset || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { routine = routine, owner = owner, parent = parent };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        // runs the coroutine to its next yield and decides when it goes on
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                bool more;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Report(e); more = false; }
                if (c.done) return;
                if (!more) { Finish(c); return; }
                object y = c.routine.Current;
                c.readyFrame = frame + 1;
                c.readyTime = 0;
                c.waitFor = null;
                c.waitWww = null;
                switch (y)
                {
                    case IEnumerator e:
                        var child = StartCoroutine(c.owner, e, c);
                        if (child is null || child.done) continue;
                        c.waitFor = child;
                        return;
                    case Coroutine co:
                        if (co.done) continue;
                        c.waitFor = co;
                        return;
                    case WaitForSeconds w: c.readyTime = time + w.seconds; return;
                    case WWW www: c.waitWww = www; return;
                    // Any other yielded value, null included, resumes on the next frame; unlike
                    // Unity, WaitForEndOfFrame, WaitForFixedUpdate and WaitUntil get no waiting of
                    // their own here, so a WaitUntil condition is never checked.
                    default: return;
                }
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            foreach (var w in coroutines.ToArray())
                if (ReferenceEquals(w.waitFor, c) && !w.done) { w.waitFor = null; Advance(w); }
        }

        internal static void Stop(Coroutine c)
        {
            if (c is null || c.done) return;
            c.done = true;
            foreach (var ch in coroutines.ToArray()) if (ReferenceEquals(ch.parent, c)) Stop(ch);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray())
                if (ReferenceEquals(c.owner, owner) && ReferenceEquals(c.routine, routine)) Stop(c);
        }

        // its coroutines (and, when it goes away or is deactivated, its invokes)
        internal static void StopAll(MonoBehaviour owner, bool invokesToo)
        {
            foreach (var c in coroutines.ToArray()) if (ReferenceEquals(c.owner, owner)) Stop(c);
            if (invokesToo) invokes.RemoveAll(i => ReferenceEquals(i.owner, owner));
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            if (owner.gameObject.isAsset) return;
            invokes.Add(new InvokeCall { owner = owner, method = method, at = time + delay, frame = frame });
        }

        // live components of that type on active scene objects
        internal static IEnumerable<Object> LiveObjects(Type type)
        {
            foreach (var go in objects.ToArray())
            {
                if (!Object.Alive(go) || !go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        /// <summary>
        /// Always the fixed 1/30 s frame, unlike Unity, where deltaTime is the measured frame time
        /// scaled by Time.timeScale; this stub has no timeScale.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
        public static int frameCount { get { return Engine.frame; } }
    }

    public enum KeyCode { Escape = 27 }

    // set by the host: the mouse button state stays until changed; key presses and releases last one frame
    public static class Input
    {
        static bool held, up;
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Only button 0 is tracked; unlike Unity, which reports each mouse button, any other index
        /// is always false here.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        // FOR THE HOST
        public static void SetMouseButton(bool pressed) { held = pressed; }
        public static void SetMouseButtonUp() { held = false; up = true; }
        public static void SetKeyDown(KeyCode key) { keysDown.Add(key); }

        internal static void EndFrame() { up = false; keysDown.Clear(); }
        internal static void Reset() { EndFrame(); held = false; multiTouchEnabled = true; }
    }
}
