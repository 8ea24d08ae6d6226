// Stands in for Unity's player loop: the scene, lifecycle messages by name, coroutines, frames; the host's entry.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine;

public static partial class Engine
{
    public static float FrameTime = 1f / 30f;
    public static int Pending;
    public static event Action<float> OnFrame;
    public static bool QuitRequested { get; private set; }

    internal static readonly List<GameObject> roots = new List<GameObject>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
    static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

    public static void Reset()
    {
        foreach (var go in roots.ToArray()) DestroyObject(go);
        roots.Clear();
        coroutines.Clear();
        while (posted.TryDequeue(out _)) { }
        Time.Reset();
        Input.Clear();
        Resources.ClearCache();
        SceneManagement.SceneManager.buildScenes.Clear();
        PlayerPrefs.Unload();
        QuitRequested = false;
    }

    public static void Post(Action action) => posted.Enqueue(action);

    public static void Advance(float seconds)
    {
        int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
        for (int i = 0; i < frames && !QuitRequested; i++) Frame();
    }

    public static void Frame()
    {
        // Each frame first blocks, polling every millisecond for up to 30 s, until no
        // UnityWebRequest is in flight, so downloads finish between frames; Unity never holds a
        // frame for a request.
        var wait = Stopwatch.StartNew();
        while (Volatile.Read(ref Pending) > 0 && wait.ElapsedMilliseconds < 30000) Thread.Sleep(1);
        // Every frame advances Time by the same FrameTime, however much wall time has passed;
        // Unity's deltaTime varies with the real frame length.
        float dt = FrameTime;
        Time.Step(dt);
        Input.BeginFrame();
        for (int n = posted.Count; n > 0 && posted.TryDequeue(out var action); n--) Guard(action);
        foreach (var b in Live())
            if (!b.started && Eligible(b)) { b.started = true; Send(b, "Start", null); }
        foreach (var b in Live())
            if (b.started && Eligible(b)) Send(b, "Update", null);
        StepCoroutines(false);
        foreach (var b in Live())
            if (b.started && Eligible(b)) Send(b, "LateUpdate", null);
        if (OnFrame != null)
            foreach (Action<float> h in OnFrame.GetInvocationList()) Guard(() => h(dt));
        StepCoroutines(true);
        Input.EndFrame();
    }

    public static GameObject Find(string path)
    {
        var parts = path.TrimStart('/').Split('/', 2);
        foreach (var go in roots.ToArray())
            if (go.name == parts[0])
            {
                var t = parts.Length == 1 ? go.transform : go.transform.Find(parts[1]);
                if (t != null) return t.gameObject;
            }
        return null;
    }

    public static void PressKey(KeyCode key) => Input.Press(key);

    public static void Quit()
    {
        // Only OnApplicationQuit is sent; objects stay alive and get no OnDisable or OnDestroy,
        // which Unity sends as it shuts the player down.
        if (QuitRequested) return;
        QuitRequested = true;
        foreach (var b in Live()) Send(b, "OnApplicationQuit", null);
    }

    public static void Pause(bool paused)
    {
        foreach (var b in Live()) Send(b, "OnApplicationPause", paused);
    }

    public static string Dump()
    {
        var sb = new StringBuilder();
        foreach (var go in roots.ToArray()) Dump(go, 0, sb);
        return sb.ToString();
    }

    static void Dump(GameObject go, int depth, StringBuilder sb)
    {
        if (!go.active) return;
        sb.Append(' ', depth * 2).Append(go.name);
        foreach (var c in go.components)
        {
            string text = c is Behaviour b && !b.isEnabled ? null : c.ScreenText;
            if (text != null) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
        }
        sb.Append('\n');
        foreach (Transform child in go.transform) Dump(child.gameObject, depth + 1, sb);
    }

    // ---- scene and lifecycle ----

    internal static List<GameObject> SceneObjects(bool activeOnly)
    {
        var list = new List<GameObject>();
        foreach (var go in roots.ToArray()) Collect(go, list, activeOnly);
        return list;
    }

    static void Collect(GameObject go, List<GameObject> list, bool activeOnly)
    {
        if (activeOnly && !go.active) return;
        list.Add(go);
        foreach (Transform child in go.transform) Collect(child.gameObject, list, activeOnly);
    }

    static List<Behaviour> Live()
    {
        var list = new List<Behaviour>();
        foreach (var go in SceneObjects(true))
            foreach (var c in go.components)
                if (c is Behaviour b) list.Add(b);
        return list;
    }

    static bool Eligible(Behaviour b) => !b.destroyed && b.isEnabled && b.awoken && b.go.activeInHierarchy;

    internal static void Changed(GameObject go, bool wasActive)
    {
        bool now = go.activeInHierarchy;
        if (now == wasActive) return;
        if (now) Activate(go);
        else Deactivate(go);
    }

    internal static void Activate(GameObject go)
    {
        if (!go.activeInHierarchy) return;
        foreach (var c in go.components.ToArray())
        {
            if (!go.activeInHierarchy) return;
            Wake(c);
        }
        foreach (Transform child in go.transform)
            if (child.gameObject.active) Activate(child.gameObject);
    }

    internal static void Wake(Component c)
    {
        if (c.destroyed) return;
        if (!c.awoken) { c.awoken = true; Send(c, "Awake", null); }
        if (!c.enableSent && !c.destroyed && c is Behaviour b && b.isEnabled && c.go.activeInHierarchy)
        {
            c.enableSent = true;
            Send(c, "OnEnable", null);
        }
    }

    internal static void Disable(Component c)
    {
        if (!c.enableSent) return;
        c.enableSent = false;
        Send(c, "OnDisable", null);
    }

    static void Deactivate(GameObject go)
    {
        foreach (var c in go.components.ToArray())
        {
            Disable(c);
            if (c is MonoBehaviour mb) StopAll(mb);
        }
        foreach (Transform child in go.transform)
            if (child.gameObject.active) Deactivate(child.gameObject);
    }

    internal static void DestroyObject(Object obj)
    {
        // Destruction here is immediate: OnDisable, OnDestroy, detaching from the parent or the
        // roots list, and the destroyed flag all happen in this call, whereas Unity's
        // Object.Destroy waits until the end of the current frame.
        if (obj == null) return;
        switch (obj)
        {
            case GameObject go:
                if (go.activeInHierarchy) Deactivate(go);
                var t = go.transform;
                if (t.parent != null) t.parent.children.Remove(t); else roots.Remove(go);
                Kill(go);
                break;
            case Transform _:
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                break;
            case Component c:
                Disable(c);
                if (c is MonoBehaviour mb) StopAll(mb);
                if (c.awoken) Send(c, "OnDestroy", null);
                c.go.components.Remove(c);
                c.destroyed = true;
                break;
            default:
                obj.destroyed = true;
                break;
        }
    }

    static void Kill(GameObject go)
    {
        foreach (var c in go.components.ToArray())
        {
            if (c is MonoBehaviour mb) StopAll(mb);
            if (c.awoken && !(c is Transform)) Send(c, "OnDestroy", null);
            c.destroyed = true;
        }
        foreach (Transform child in go.transform) Kill(child.gameObject);
        go.destroyed = true;
    }

    // Message methods are found by name at any access level, most derived type first.
    internal static bool Send(Component c, string name, object arg)
    {
        var key = (c.GetType(), name);
        if (!messages.TryGetValue(key, out var m))
        {
            for (var t = c.GetType(); t != null && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsAbstract && !mi.ContainsGenericParameters) { m = mi; break; }
            messages[key] = m;
        }
        if (m == null) return false;
        object[] args = m.GetParameters().Length == 0 ? null : new[] { arg };
        Guard(() => m.Invoke(c, args));
        return true;
    }

    static bool Guard(Func<bool> f)
    {
        try { return f(); }
        catch (Exception e) { Debug.LogException(e is TargetInvocationException ti && ti.InnerException != null ? ti.InnerException : e); return true; }
    }

    static void Guard(Action a) => Guard(() => { a(); return true; });

    // ---- coroutines ----

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        if (routine == null) throw new NullReferenceException("routine is null");
        if (!owner.gameObject.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
            return null;
        }
        var co = new Coroutine { owner = owner, routine = routine };
        co.stack.Push(routine);
        coroutines.Add(co);
        Step(co);
        return co;
    }

    internal static void StopCoroutine(MonoBehaviour owner, Coroutine co)
    {
        if (co != null && co.owner == owner) Stop(co);
    }

    internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        foreach (var co in coroutines.ToArray())
            if (co.owner == owner && co.routine == routine) Stop(co);
    }

    internal static void StopAll(MonoBehaviour owner)
    {
        foreach (var co in coroutines.ToArray())
            if (co.owner == owner) Stop(co);
    }

    static void Stop(Coroutine co)
    {
        if (co.done) return;
        co.stopRequested = true;
        if (!co.running) Finish(co);
    }

    static void Finish(Coroutine co)
    {
        co.done = true;
        coroutines.Remove(co);
        while (co.stack.Count > 0)
        {
            var e = co.stack.Pop();
            if (e is IDisposable d) Guard(d.Dispose);
        }
    }

    static void StepCoroutines(bool endOfFrame)
    {
        foreach (var co in coroutines.ToArray())
        {
            if (co.done) continue;
            bool ready = endOfFrame ? co.wait is WaitForEndOfFrame : Ready(co);
            if (ready) Step(co);
        }
    }

    static bool Ready(Coroutine co)
    {
        bool nextFrame = Time.frameCount > co.waitFrame;
        switch (co.wait)
        {
            case WaitForSeconds _: return nextFrame && Time.exactTime >= co.resumeAt - 1e-4;
            case WaitForEndOfFrame _: return false;
            case Coroutine other: return other.done;
            case AsyncOperation op: return op.isDone;
            case CustomYieldInstruction cy: return !cy.keepWaiting;
            default: return nextFrame;
        }
    }

    // Runs the coroutine until its next wait; a nested IEnumerator runs in place of its parent.
    static void Step(Coroutine co)
    {
        co.running = true;
        try
        {
            while (co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); co.stopRequested = true; break; }
                if (co.stopRequested) break;
                if (!more)
                {
                    co.stack.Pop();
                    if (top is IDisposable d) Guard(d.Dispose);
                    continue;
                }
                object y = top.Current;
                if (y is CustomYieldInstruction cy)
                {
                    bool waiting;
                    try { waiting = cy.keepWaiting; }
                    catch (Exception e) { Debug.LogException(e); co.stopRequested = true; break; }
                    if (!waiting) continue;
                }
                else if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = y;
                co.waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) co.resumeAt = Time.exactTime + w.seconds;
                return;
            }
        }
        finally { co.running = false; }
        Finish(co);
    }
}
