// Stand-in for Unity (UnityEngine.SceneManagement): scenes defined by the host, loaded with LoadSceneAsync.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal SceneData data;

        public string name
        {
            get { return data?.name; }
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { data = Engine.ActiveScene() };
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Engine.HasScene(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            Engine.sceneLoads.Add(new Engine.SceneLoad { name = sceneName, mode = mode, operation = operation });
            return operation;
        }
    }
}
