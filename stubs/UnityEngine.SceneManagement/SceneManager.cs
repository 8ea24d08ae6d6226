// Stands in for UnityEngine.SceneManagement.SceneManager: the build's scenes are the host's first scene and those a host adds (Engine.AddScene).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> buildScenes = new Dictionary<string, Action>();

        // As a single-mode load: at the next frame the scene's objects go, except those kept by DontDestroyOnLoad,
        // and the named scene's objects are made.
        public static void LoadScene(string sceneName)
        {
            if (!buildScenes.TryGetValue(sceneName, out var build))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            Engine.Post(() =>
            {
                foreach (var go in Engine.roots.ToArray())
                    if (!go.kept) Object.Destroy(go);
                build();
            });
        }
    }
}

namespace UnityEngine
{
    public static partial class Engine
    {
        // A scene of the build: its name and what makes its objects.
        public static void AddScene(string name, Action build) => SceneManagement.SceneManager.buildScenes[name] = build;
    }
}
