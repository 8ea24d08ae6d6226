// Stands in for Unity's built-in components and assets the game touches: Camera, Canvas, AudioSource/AudioClip, Animator, TextAsset, Font, TextMesh, Renderer, Material.
using System.Collections.Generic;

namespace UnityEngine;

// Orthographic: world units map to the screen through orthographicSize (half the view height).
public sealed class Camera : Behaviour
{
    public float orthographicSize = 5f;

    public static Camera main
    {
        get
        {
            foreach (var go in Engine.SceneObjects(true))
                if (go.GetComponent<Camera>() is Camera c && c.enabled) return c;
            return null;
        }
    }

    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Vector3 d = position - transform.position;
        float unitsPerPixel = 2f * orthographicSize / Screen.height;
        return new Vector3(d.x / unitsPerPixel + Screen.width / 2f, d.y / unitsPerPixel + Screen.height / 2f, d.z);
    }

    public Vector3 ScreenToViewportPoint(Vector3 position) =>
        new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
}

public sealed class Canvas : Behaviour { }

public sealed class AudioClip : Object { }

// No sound device: the source keeps its settings.
public sealed class AudioSource : Behaviour
{
    public AudioClip clip { get; set; }
    public bool loop { get; set; }
    public bool playOnAwake { get; set; } = true;
    public float volume { get; set; } = 1f;
    public bool mute { get; set; }
    public void Play() { }
    public void Stop() { }
    public void PlayOneShot(AudioClip clip) { }
}

// Holds the parameters the code sets; there is no animation to drive.
public sealed class Animator : Behaviour
{
    readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
    public void SetBool(string name, bool value) => parameters[name] = value;
    public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
}

public class TextAsset : Object
{
    readonly byte[] data;
    internal TextAsset(byte[] bytes) { data = bytes; }
    public string text => System.Text.Encoding.UTF8.GetString(data);
}

public class Material : Object { }

public sealed class Font : Object
{
    public Material material { get; } = new Material();
}

public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter }

public class Renderer : Component
{
    public Material sharedMaterial { get; set; }
}

public sealed class MeshRenderer : Renderer { }

[RequireComponent(typeof(MeshRenderer))]
public sealed class TextMesh : Component
{
    public string text { get; set; }
    public Font font { get; set; }
    public TextAnchor anchor { get; set; }
    public int fontSize { get; set; }
    public Color color { get; set; } = Color.white;
    internal override string ScreenText => text;
}
