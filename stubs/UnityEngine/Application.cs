// Stands in for Unity's Time, Application, RuntimePlatform, Input/KeyCode, SystemInfo, Screen, Debug/ILogger and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine;

public static class Time
{
    internal static double exactTime;
    public static float deltaTime { get; private set; }
    /// <summary>
    /// Follows the simulated frame time, not the wall clock as in Unity.
    /// </summary>
    public static float realtimeSinceStartup => (float)exactTime;
    public static int frameCount { get; private set; }

    internal static void Step(float dt) { frameCount++; deltaTime = dt; exactTime += dt; }
    internal static void Reset() { frameCount = 0; deltaTime = 0; exactTime = 0; }
}

public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

public static class Application
{
    /// <summary>
    /// Always Android, whatever the host runs on.
    /// </summary>
    public static RuntimePlatform platform => RuntimePlatform.Android;
    public static event Action<string, string, LogType> logMessageReceived;

    public static string persistentDataPath
    {
        get
        {
            // Taken from GAME_DATA_DIR, else the data folder under the working directory, and
            // created on every read.
            var dir = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA_DIR") is string d && d.Length > 0 ? d : "data");
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    public static void Quit() => Engine.Quit();
    internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
}

public enum KeyCode { Escape = 27 }

public static class Input
{
    static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);

    internal static void Press(KeyCode key) { lock (pressed) pressed.Add(key); }
    internal static void BeginFrame() { lock (pressed) { down.UnionWith(pressed); pressed.Clear(); } }
    internal static void EndFrame() => down.Clear();
    internal static void Clear() { lock (pressed) pressed.Clear(); down.Clear(); }
}

public static class SystemInfo
{
    public static string deviceUniqueIdentifier
    {
        get
        {
            // A hash of the machine name, so every process on one host gets the same value.
            var hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
            return Convert.ToHexString(hash).ToLowerInvariant();
        }
    }
}

public static class Screen
{
    /// <summary>
    /// Fixed at 1080 by 1920, whatever the display.
    /// </summary>
    public static int width => 1080;
    public static int height => 1920;
}

public enum LogType { Error = 0, Log = 3, Exception = 4 }

public interface ILogger
{
    bool logEnabled { get; set; }
    void Log(LogType logType, object message);
}

public class Logger : ILogger
{
    public bool logEnabled { get; set; } = true;
    public void Log(LogType logType, object message)
    {
        if (!logEnabled) return;
        string text = message?.ToString() ?? "Null";
        Console.WriteLine(logType == LogType.Log ? text : "[" + logType + "] " + text);
        // The stack trace passed on is always empty; Unity passes the caller's trace.
        Application.RaiseLog(text, "", logType);
    }
}

public static class Debug
{
    public static ILogger unityLogger { get; } = new Logger();
    public static void Log(object message) => unityLogger.Log(LogType.Log, message);
    public static void LogError(object message) => unityLogger.Log(LogType.Error, message);
    public static void LogException(Exception exception) => unityLogger.Log(LogType.Exception, exception);
}

// Kept as one JSON file under persistentDataPath, written on every change.
public static class PlayerPrefs
{
    static JObject values;
    static string loadedFrom;
    static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

    static JObject Values
    {
        get
        {
            string path = FilePath;
            if (values == null || loadedFrom != path)
            {
                values = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
                loadedFrom = path;
            }
            return values;
        }
    }

    internal static void Unload() => values = null;

    public static string GetString(string key) => GetString(key, "");
    public static string GetString(string key, string defaultValue) =>
        Values[key] is JValue v && v.Type == JTokenType.String ? (string)v : defaultValue;
    public static int GetInt(string key, int defaultValue = 0) =>
        Values[key] is JValue v && v.Type == JTokenType.Integer ? (int)v : defaultValue;

    public static void SetString(string key, string value) => Set(key, new JValue(value));
    public static void SetInt(string key, int value) => Set(key, new JValue(value));

    static void Set(string key, JValue value) { Values[key] = value; Save(); }
    public static void Save() => File.WriteAllText(FilePath, Values.ToString(Formatting.Indented));
}
