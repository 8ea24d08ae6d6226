// Stands in for UnityEngine.Resources: assets under <program dir>/Resources; a prefab is a JSON view file.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine;

public static class Resources
{
    static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
    static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
    static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

    internal static void ClearCache() => cache.Clear();

    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

    public static Object Load(string path)
    {
        string file = Existing(path, ".png", ".jpg", ".jpeg");
        if (file != null) return Load(path, typeof(Texture2D));
        if ((file = Existing(path, ".json")) != null && IsView(File.ReadAllText(file))) return Load(path, typeof(GameObject));
        if (Existing(path, ".txt", ".json", ".bytes") != null) return Load(path, typeof(TextAsset));
        if (Existing(path, ".wav", ".mp3", ".ogg") != null) return Load(path, typeof(AudioClip));
        return null;
    }

    public static Object Load(string path, Type type)
    {
        if (string.IsNullOrEmpty(path)) return null;
        if (cache.TryGetValue((path, type), out var hit) && hit) return hit;
        Object asset = Create(path, type);
        if (asset != null)
        {
            if (string.IsNullOrEmpty(asset.name)) asset.name = Path.GetFileName(path);
            cache[(path, type)] = asset;
        }
        return asset;
    }

    static Object Create(string path, Type type)
    {
        string file;
        if (type == typeof(GameObject))
            return (file = Existing(path, ".json")) == null ? null : LoadView(File.ReadAllText(file));
        if (type == typeof(TextAsset))
            return (file = Existing(path, ".txt", ".json", ".bytes")) == null ? null : new TextAsset(File.ReadAllBytes(file));
        if (typeof(ScriptableObject).IsAssignableFrom(type))
        {
            if ((file = Existing(path, ".json")) == null) return null;
            var so = ScriptableObject.CreateInstance(type);
            JsonConvert.PopulateObject(File.ReadAllText(file), so);
            return so;
        }
        if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite))
        {
            // Unity returns null when no image exists at the path, but this stub always returns a
            // blank 2×2 texture, or a sprite made from one, even if no file is found.
            var tex = new Texture2D(2, 2);
            if ((file = Existing(path, ".png", ".jpg", ".jpeg")) != null) tex.LoadImage(File.ReadAllBytes(file));
            tex.name = Path.GetFileName(path);
            if (type != typeof(Sprite)) return tex;
            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
        // This stub returns a new empty clip without looking for a file, while Unity returns null
        // for a path with no audio asset.
        if (type == typeof(AudioClip)) return new AudioClip();
        return null;
    }

    static string Existing(string path, params string[] extensions) =>
        extensions.Select(e => Path.Combine(Root, path + e)).FirstOrDefault(File.Exists);

    static bool IsView(string json)
    {
        try { return JToken.Parse(json) is JObject o && (o["components"] != null || o["children"] != null); }
        catch (JsonException) { return false; }
    }

    // ---- view files ----

    static GameObject LoadView(string json)
    {
        var spec = JObject.Parse(json);
        var bindings = new List<(Component, JObject)>();
        var root = Build(spec, null, bindings);
        foreach (var (component, fields) in bindings)
            foreach (var field in fields.Properties())
                SetMember(component, field.Name, field.Value, root);
        return root;
    }

    static GameObject Build(JObject spec, Transform parent, List<(Component, JObject)> bindings)
    {
        var go = new GameObject((string)spec["name"] ?? "GameObject", false);
        if (spec["active"] is JToken a && !(bool)a) go.active = false;
        if (parent != null) go.transform.AttachTo(parent);
        foreach (var entry in spec["components"] ?? new JArray())
        {
            string typeName = entry.Type == JTokenType.String ? (string)entry : (string)entry["type"];
            var type = FindType(typeName);
            if (type == null) { Debug.LogError("View component type not found: " + typeName); continue; }
            var c = go.GetComponent(type) is Component existing && (existing is Transform || existing.GetType() == type)
                ? existing : go.AddComponent(type);
            if (entry is JObject o && o["fields"] is JObject fields) bindings.Add((c, fields));
        }
        foreach (JObject child in spec["children"] ?? new JArray()) Build(child, go.transform, bindings);
        return go;
    }

    static Type FindType(string name)
    {
        if (types.TryGetValue(name, out var known)) return known;
        try { Assembly.Load("Game"); } catch (Exception) { }
        var matches = new List<Type>();
        foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type[] all;
            try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
            matches.AddRange(all.Where(t => typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && (t.FullName == name || t.Name == name)));
        }
        var found = matches.OrderBy(t => t.FullName == name ? 0 : t.Namespace == null ? 1 : t.Namespace.StartsWith("UnityEngine") ? 2 : 3).FirstOrDefault();
        return types[name] = found;
    }

    static void SetMember(object target, string name, JToken value, GameObject root)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, flags);
            if (f != null && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
            {
                f.SetValue(target, Convert(value, f.FieldType, root));
                return;
            }
            // Unity's serializer fills only fields, but a view here can also set a property
            // through its setter if that setter is public or the property is marked
            // SerializeField.
            var p = t.GetProperty(name, flags);
            if (p != null && p.SetMethod != null && (p.SetMethod.IsPublic || p.IsDefined(typeof(SerializeField))))
            {
                p.SetValue(target, Convert(value, p.PropertyType, root));
                return;
            }
        }
        Debug.LogError("View field not found: " + target.GetType().Name + "." + name);
    }

    static object Convert(JToken v, Type type, GameObject root)
    {
        if (v.Type == JTokenType.Null) return null;
        if (v.Type == JTokenType.String)
        {
            string s = (string)v;
            if (s.StartsWith("$res:")) return Load(s.Substring(5), type);
            if (type == typeof(string)) return s;
            if (type.IsEnum) return Enum.Parse(type, s);
            if (typeof(Object).IsAssignableFrom(type) || type.IsInterface)
            {
                var t = s.Length == 0 || s == "." ? root.transform : root.transform.Find(s);
                if (t == null) { Debug.LogError("View path not found: " + s + " in " + root.name); return null; }
                if (type == typeof(GameObject)) return t.gameObject;
                var c = t.gameObject.GetComponent(type);
                if (c == null) Debug.LogError("View path " + s + " has no " + type.Name);
                return c;
            }
        }
        if (v is JArray arr)
        {
            if (type == typeof(Color))
            {
                return new Color((float)arr[0], (float)arr[1], (float)arr[2], arr.Count > 3 ? (float)arr[3] : 1f);
            }
            if (type == typeof(Vector2)) return new Vector2((float)arr[0], (float)arr[1]);
            if (type == typeof(Vector3)) return new Vector3((float)arr[0], (float)arr[1], arr.Count > 2 ? (float)arr[2] : 0f);
            Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault();
            if (element != null)
            {
                var items = arr.Select(x => Convert(x, element, root)).ToList();
                if (type.IsArray)
                {
                    var result = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
                    return result;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(item);
                return list;
            }
        }
        return v.ToObject(type);
    }
}
