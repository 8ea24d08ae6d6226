// Stands in for UnityEngine.GameObject: components, active flags, Find, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool active = true;
    internal bool sceneRoot;        // a parentless object in the scene (view templates are not)
    internal bool kept;             // DontDestroyOnLoad: stays when another scene loads
    readonly Transform tr;

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, true) { }

    internal GameObject(string name, bool inScene)
    {
        this.name = name;
        // Unity gives a new GameObject a plain Transform, but this stub always gives it a
        // RectTransform, so every object here carries one, not only UI objects.
        tr = new RectTransform();
        tr.gameObject = this;
        components.Add(tr);
        if (inScene) { sceneRoot = true; Engine.roots.Add(this); }
    }

    public Transform transform => tr;
    public GameObject gameObject => this;
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (tr.parent != null ? tr.parent.gameObject.activeInHierarchy : sceneRoot);
    internal bool InScene => tr.parent != null ? tr.parent.gameObject.InScene : sceneRoot;

    public void SetActive(bool value)
    {
        if (active == value || destroyed) return;
        bool wasActive = activeInHierarchy;
        active = value;
        Engine.Changed(this, wasActive);
    }

    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public Component GetComponent(Type type)
    {
        foreach (var c in components)
            if (type.IsInstanceOfType(c)) return c;
        return null;
    }
    public T[] GetComponents<T>()
    {
        var list = new List<T>();
        foreach (var c in components)
            if (c is T t) list.Add(t);
        return list.ToArray();
    }
    public T GetComponentInChildren<T>(bool includeInactive = false)
    {
        var all = GetComponentsInChildren<T>(includeInactive);
        return all.Length > 0 ? all[0] : default;
    }
    public T[] GetComponentsInChildren<T>(bool includeInactive = false)
    {
        var list = new List<T>();
        Collect(this, list, includeInactive);
        return list.ToArray();
    }
    static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
    {
        foreach (var c in go.components)
            if (c is T t) list.Add(t);
        foreach (Transform child in go.tr)
            if (includeInactive || child.gameObject.activeInHierarchy) Collect(child.gameObject, list, includeInactive);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
        var c = AddRaw(type);
        if (activeInHierarchy) Engine.Wake(c);
        return c;
    }
    internal Component AddRaw(Type type)
    {
        if (typeof(Transform).IsAssignableFrom(type)) return tr;
        var c = (Component)Activator.CreateInstance(type, true);
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    public void SendMessage(string methodName, object value)
    {
        bool received = false;
        foreach (var c in components.ToArray())
            received |= Engine.Send(c, methodName, value);
        if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
    }

    // Active objects only; a path with '/' is matched against the names of the object and its parents.
    public static GameObject Find(string name)
    {
        var parts = name.Split('/');
        bool fromRoot = name.StartsWith("/");
        foreach (var go in Engine.SceneObjects(true))
        {
            var t = go.tr;
            int i = parts.Length - 1;
            for (; i >= (fromRoot ? 1 : 0) && t != null && t.gameObject.name == parts[i]; i--) t = t.parent;
            if (i < (fromRoot ? 1 : 0) && (!fromRoot || t == null)) return go;
        }
        return null;
    }
}
