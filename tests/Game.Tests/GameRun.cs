// Test helper: starts the game as the host does (the first scene on the Unity stand-in) against a fresh
// server stand-in, in a fresh data folder; statics of the game are put back as a new process has them.
using System.Collections;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Microsoft.AspNetCore.Builder;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public sealed class GameRun : IDisposable
{
    static readonly List<(FieldInfo field, object value, bool empty)> statics = Snapshot();
    static readonly HttpClient http = new HttpClient();
    // The settings asset points the game at port 5080; GAME_TEST_PORT moves a run elsewhere.
    public static readonly int Port = int.Parse(Environment.GetEnvironmentVariable("GAME_TEST_PORT") ?? "5080");

    public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    public WebApplication Server;

    // state: JSON merged into the server's state before the game starts (null: as it is).
    public GameRun(string state = null, bool start = true)
    {
        Server = GameServer.GameServerApp.Start(Port);
        if (state != null) SetState(state);
        if (start) Start();
    }

    public void Start()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Engine.Reset();
        foreach (var (field, value, empty) in statics)
        {
            field.SetValue(null, value);
            if (empty && value is IList list) list.Clear();
            if (empty && value is IDictionary dict) dict.Clear();
        }
        UnityEngine.AndroidDevice.Log.Clear();
        Program.LoadFirstScene();
        Redpack.GameConfig.Server = "http://127.0.0.1:" + Port + "/";
        Engine.Advance(1);
    }

    // A new launch on the same device: quit, then the first scene again with the same data folder.
    public void Restart()
    {
        Engine.Quit();
        Start();
    }

    public string SetState(string json)
    {
        var body = new StringContent(json ?? "{}", Encoding.UTF8, "application/json");
        return http.PostAsync("http://127.0.0.1:" + Port + "/__test/state", body).Result.Content.ReadAsStringAsync().Result;
    }

    public static string Screen() => Engine.Dump();

    public static void Tap(string path, float wait = 0.5f)
    {
        Assert.True(Engine.Tap(path), "tap refused: " + path);
        Engine.Advance(wait);
    }

    public static void Wait(float seconds) => Engine.Advance(seconds);

    public static T Find<T>(string path) where T : Component => Engine.Find(path)?.GetComponent<T>();

    public void Dispose()
    {
        Engine.Reset();
        Server.DisposeAsync().AsTask().Wait();
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }

    static List<(FieldInfo, object, bool)> Snapshot()
    {
        var result = new List<(FieldInfo, object, bool)>();
        foreach (var type in typeof(MainManager).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters) continue;
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (field.IsLiteral || field.IsInitOnly) continue;
                object value = field.GetValue(null);
                bool empty = (value is ICollection c && c.Count == 0);
                result.Add((field, value, empty));
            }
        }
        return result;
    }
}
