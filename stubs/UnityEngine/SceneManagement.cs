// Stand-in for UnityEngine.SceneManagement: scenes are the ones the host registered with
// Engine.RegisterScene; a load replaces the scene's objects at the end of the frame.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
        internal bool valid;

        public bool IsValid()
        {
            return valid;
        }
    }

    public static class SceneManager
    {
        internal static Scene GetSceneByBuildIndex(int index)
        {
            var e = Engine.scenes.First(s => s.index == index);
            return new Scene { buildIndex = e.index, name = e.name, valid = true };
        }

        static Scene ByName(string name)
        {
            // An unknown name or index makes First throw InvalidOperationException. Unity's
            // LoadScene logs an error instead, and its GetSceneByBuildIndex gives a scene that is
            // not valid.
            var e = Engine.scenes.First(s => s.name == name);
            return new Scene { buildIndex = e.index, name = e.name, valid = true };
        }

        public static Scene GetActiveScene()
        {
            return Engine.activeScene;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestLoad(GetSceneByBuildIndex(sceneBuildIndex));
        }

        public static void LoadScene(string sceneName)
        {
            Engine.RequestLoad(ByName(sceneName));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.RequestLoadAsync(ByName(sceneName));
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Engine.RequestLoadAsync(GetSceneByBuildIndex(sceneBuildIndex));
        }
    }
}
