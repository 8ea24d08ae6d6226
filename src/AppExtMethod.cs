using UnityEngine;

/// <summary>
/// Transform helpers used by the panels to find their children.
/// </summary>
public static class AppExtMethod
{
    /// <summary>
    /// The component T on the child at path (a slash path, as Transform.Find). Null when there is
    /// no such child or it has no T.
    /// </summary>
    public static T GetChild<T>(this Transform transform, string path) where T : Component
    {
        Transform child = transform.Find(path);
        if (child == null)
        {
            return null;
        }
        T self = child as T;
        if (self != null)
        {
            return self;
        }
        return child.GetComponent<T>();
    }

    public static T GetOrAddComponent<T>(this Transform transform) where T : Component
    {
        T component = transform.GetComponent<T>();
        if (component == null)
        {
            component = transform.gameObject.AddComponent<T>();
        }
        return component;
    }
}
