// Stands in for UnityEngine.Component, Behaviour and MonoBehaviour (coroutines live in Engine.cs).
using System;
using System.Collections;

namespace UnityEngine;

public class Component : Object
{
    internal GameObject go;
    internal bool awoken, enableSent, started;
    internal virtual string ScreenText => null;
    internal override string GetName() => go?.name;
    internal override void SetName(string value) { if (go != null) go.name = value; }

    public GameObject gameObject { get => go; internal set => go = value; }
    public Transform transform => go.transform;
    public T GetComponent<T>() => go.GetComponent<T>();
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
}

public class Behaviour : Component
{
    internal bool isEnabled = true;
    public bool enabled
    {
        get => isEnabled;
        set
        {
            if (isEnabled == value) return;
            isEnabled = value;
            if (go == null || !go.activeInHierarchy || !awoken) return;
            if (value) Engine.Wake(this);
            else Engine.Disable(this);
        }
    }
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine);
    public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);
}
