// Stands in for UnityEngine.SceneManagement.SceneManager: the build holds no scene besides the one the host makes.
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static void LoadScene(string sceneName) =>
        Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
    public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex.ToString());
}
