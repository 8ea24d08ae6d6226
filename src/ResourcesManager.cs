using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// Icons for the food cards, and the files under the persistent data folder (the player's save).
/// </summary>
public class ResourcesManager : BaseManager
{
    public IconAtlas IconAtlas { get; private set; }

    public ResourcesManager(MainManager mgr) : base(mgr)
    {
    }

    public override void OnInit()
    {
        IconAtlas = new IconAtlas("IconAtlas/");
    }

    private static string PersistentPath(string path)
    {
        return Path.Combine(Application.persistentDataPath, path);
    }

    public static bool ExistsPersistentFile(string path)
    {
        return File.Exists(PersistentPath(path));
    }

    /// <summary>
    /// Reads the persistent file at path: parsed from JSON when isJson, else the text itself (T
    /// string). Null when the file is missing or cannot be read.
    /// </summary>
    public static T ReadPersistentFile<T>(string path, bool isJson) where T : class
    {
        try
        {
            string text = File.ReadAllText(PersistentPath(path));
            if (isJson)
            {
                return JsonMapper.ToObject<T>(text);
            }
            return text as T;
        }
        catch (System.Exception e)
        {
            Debug.LogError("ReadPersistentFile " + path + ": " + e.Message);
            return null;
        }
    }

    /// <summary>
    /// Writes data to the persistent file at path, replacing it: as JSON when isJson, else as its
    /// text.
    /// </summary>
    public static void SavePersistentFile(object data, string path, bool isJson)
    {
        string fullPath = PersistentPath(path);
        Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
        File.WriteAllText(fullPath, isJson ? JsonMapper.ToJson(data) : data.ToString());
    }

    /// <summary>
    /// Copies the bundled text resource at path to the persistent file at the same path. False
    /// when the resource is missing or the file cannot be written.
    /// </summary>
    public static bool ExtractResource(string path)
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            Debug.LogError("ExtractResource: no resource " + path);
            return false;
        }
        try
        {
            string fullPath = PersistentPath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
            File.WriteAllText(fullPath, asset.text);
            return true;
        }
        catch (System.Exception e)
        {
            Debug.LogError("ExtractResource " + path + ": " + e.Message);
            return false;
        }
    }
}

/// <summary>
/// Sprites by name from one resource folder.
/// </summary>
public class IconAtlas
{
    private string folder;

    public IconAtlas(string folder)
    {
        this.folder = folder;
    }

    public Sprite GetSprite(string name)
    {
        return Resources.Load<Sprite>(folder + name);
    }
}
