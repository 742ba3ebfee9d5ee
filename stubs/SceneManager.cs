// Stand-in for Unity's scene manager (UnityEngine.SceneManagement.SceneManager): the host builds the
// scene again; statics and PlayerPrefs survive.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
    }
}
