// Stands in for UnityEngine.Transform (hierarchy, sibling order, local/world placement) and RectTransform.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine;

public class Transform : Component, IEnumerable
{
    Transform parentT;
    internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Transform parent { get => parentT; set => SetParent(value); }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

    public Transform Find(string n)
    {
        Transform t = this;
        foreach (var part in n.Split('/'))
        {
            if (part.Length == 0) continue;
            t = t.children.Find(c => c.gameObject.name == part);
            if (t == null) return null;
        }
        return t;
    }

    public void SetParent(Transform p) => SetParent(p, true);
    public void SetParent(Transform p, bool worldPositionStays)
    {
        if (p == parentT) return;
        for (var a = p; a != null; a = a.parentT)
            if (a == this) { Debug.LogError("Cannot make a transform a child of itself"); return; }
        var go = gameObject;
        bool wasActive = go.activeInHierarchy, inScene = go.InScene;
        Vector3 wp = position, ws = lossyScale;
        Quaternion wr = rotation;
        if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(go);
        parentT = p;
        if (p != null) p.children.Add(this);
        else { go.sceneRoot = inScene; if (inScene) Engine.roots.Add(go); }
        if (worldPositionStays)
        {
            position = wp;
            rotation = wr;
            var ps = p == null ? Vector3.one : p.lossyScale;
            localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
        }
        Engine.Changed(go, wasActive);
    }

    internal void AttachTo(Transform p) { parentT = p; p.children.Add(this); }

    internal virtual void CopyLocalTo(Transform t)
    {
        t.localPosition = localPosition; t.localRotation = localRotation; t.localScale = localScale;
    }

    public void SetAsLastSibling()
    {
        // A root object keeps its place here, whereas in Unity it moves to the end of the scene's
        // root objects.
        if (parentT == null) return;
        parentT.children.Remove(this);
        parentT.children.Add(this);
    }

    /// <summary>
    /// This is the component-wise product of the scales up the chain, with rotation not taken into
    /// account, whereas Unity's value also reflects rotated parents.
    /// </summary>
    public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
    public Quaternion rotation
    {
        get => parentT == null ? localRotation : parentT.rotation * localRotation;
        set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
    }
    public Vector3 position
    {
        get => parentT == null ? localPosition : parentT.rotation * Vector3.Scale(parentT.lossyScale, localPosition) + parentT.position;
        set
        {
            if (parentT == null) { localPosition = value; return; }
            Vector3 v = Quaternion.Inverse(parentT.rotation) * (value - parentT.position), s = parentT.lossyScale;
            localPosition = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
        }
    }
    static float Div(float a, float b) => b == 0 ? 0 : a / b;

    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
}

public sealed class RectTransform : Transform
{
    public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
    public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

    /// <summary>
    /// No anchors are modelled, so anchoredPosition is simply the local position, which in Unity
    /// holds only when the anchors meet at the parent's pivot.
    /// </summary>
    public Vector2 anchoredPosition
    {
        get => localPosition;
        set => localPosition = new Vector3(value.x, value.y, localPosition.z);
    }
    public Vector2 offsetMin
    {
        get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
        set
        {
            Vector2 d = value - offsetMin;
            sizeDelta -= d;
            anchoredPosition += Vector2.Scale(d, Vector2.one - pivot);
        }
    }
    public Vector2 offsetMax
    {
        get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
        set
        {
            Vector2 d = value - offsetMax;
            sizeDelta += d;
            anchoredPosition += Vector2.Scale(d, pivot);
        }
    }
    internal override void CopyLocalTo(Transform t)
    {
        base.CopyLocalTo(t);
        if (t is RectTransform r) { r.sizeDelta = sizeDelta; r.pivot = pivot; }
    }
}
