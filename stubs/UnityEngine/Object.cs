// Stands in for UnityEngine.Object (Unity's null rules, Instantiate, Destroy, FindObjectOfType), ScriptableObject and the inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    string objectName;
    public string name { get => GetName(); set => SetName(value); }
    internal virtual string GetName() => objectName;
    internal virtual void SetName(string value) => objectName = value;

    public static bool operator ==(Object a, Object b)
    {
        bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
        if (aNull || bNull) return aNull && bNull;
        return ReferenceEquals(a, b);
    }
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
    public override bool Equals(object o) => o is Object other ? this == other : o == null && destroyed;
    public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
    public override string ToString() => name + " (" + GetType().FullName + ")";

    public static T Instantiate<T>(T original) where T : Object => Clone(original, null, false, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => Clone(original, parent, false, null);
    public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
        Clone(original, parent, instantiateInWorldSpace, null);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
        Clone(original, parent, true, (position, rotation));

    static T Clone<T>(T original, Transform parent, bool worldStays, (Vector3, Quaternion)? placed) where T : Object
    {
        if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
        GameObject source = original as GameObject ?? (original as Component)?.gameObject;
        if (source == null)
        {
            // This stub makes a shallow memberwise copy of any other object, such as a
            // ScriptableObject, so every field is carried over, including non-serialized ones, and
            // lists or arrays are shared with the original. Unity instead copies only the
            // serialized data into a new instance.
            var copy = (T)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        GameObject root = CopyTree(source, map);
        root.name = source.name + "(Clone)";
        foreach (var pair in map)
            if (pair.Value is Component c && !(c is Transform))
            {
                CopyFields(pair.Key, c, c.GetType(), map, 0);
                if (c is Behaviour b) b.isEnabled = ((Behaviour)pair.Key).isEnabled;
            }
        Transform t = root.transform, st = source.transform;
        worldStays |= parent == null;
        if (placed.HasValue) { t.localPosition = placed.Value.Item1; t.localRotation = placed.Value.Item2; t.localScale = st.lossyScale; }
        else if (worldStays) { t.localPosition = st.position; t.localRotation = st.rotation; t.localScale = st.lossyScale; }
        root.sceneRoot = parent == null;
        if (parent != null) t.SetParent(parent, placed.HasValue || worldStays);
        else Engine.roots.Add(root);
        Engine.Activate(root);
        return original is GameObject ? (T)(Object)root : (T)map[original];
    }

    static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
    {
        var go = new GameObject(src.name, false) { active = src.active };
        map[src] = go;
        map[src.transform] = go.transform;
        src.transform.CopyLocalTo(go.transform);
        foreach (var c in src.components)
            if (!(c is Transform)) map[c] = go.AddRaw(c.GetType());
        foreach (Transform child in src.transform)
            CopyTree(child.gameObject, map).transform.AttachTo(go.transform);
        return go;
    }

    // Unity copies what it serializes: values, strings, object references (remapped into the copy),
    // arrays, lists and [Serializable] classes. Other fields keep what a fresh instance holds.
    static void CopyFields(object from, object to, Type type, Dictionary<object, object> map, int depth)
    {
        // Unity copies only public fields and fields marked SerializeField, but this stub copies
        // every instance field that is not readonly or NonSerialized, private ones included.
        for (Type t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour)
             && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsInitOnly && !f.IsNotSerialized && Copyable(f.FieldType))
                    f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
    }

    static bool Copyable(Type t) =>
        t != typeof(object) && (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) ||
        (t.IsArray && Copyable(t.GetElementType())) ||
        (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) && Copyable(t.GetGenericArguments()[0])) ||
        (t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t)));

    static object CopyValue(object v, Dictionary<object, object> map, int depth)
    {
        if (v == null || v is string || v.GetType().IsValueType) return v;
        if (v is Object) return map.TryGetValue(v, out var m) ? m : v;
        if (v is Array a)
        {
            var na = (Array)a.Clone();
            for (int i = 0; i < na.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
            return na;
        }
        if (v is IList list)
        {
            var nl = (IList)Activator.CreateInstance(v.GetType());
            foreach (var e in list) nl.Add(CopyValue(e, map, depth));
            return nl;
        }
        if (depth >= 10) return null;
        var copy = Activator.CreateInstance(v.GetType(), true);
        CopyFields(v, copy, v.GetType(), map, depth + 1);
        return copy;
    }

    public static void Destroy(Object obj) => Engine.DestroyObject(obj);
    /// <summary>
    /// Unity applies this only to root objects, but this stub sets the flag on any object without
    /// checking that it has no parent.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) => (target as GameObject ?? (target as Component)?.gameObject).kept = true;

    public static T FindObjectOfType<T>() where T : Object
    {
        foreach (var go in Engine.SceneObjects(true))
            foreach (var c in go.components)
                if (c is T found) return found;
        return null;
    }
}

public class ScriptableObject : Object
{
    public static ScriptableObject CreateInstance(Type type)
    {
        // Unity calls Awake and OnEnable on a new ScriptableObject, but this stub calls neither.
        var so = (ScriptableObject)Activator.CreateInstance(type, true);
        so.name = "";
        return so;
    }
}

[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    public Type m_Type0;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
}
