using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BeastBreaker.Shared
{
    /// <summary>
    /// Moves the game between scenes and hands each new scene the data it is entered with.
    /// </summary>
    public class SceneTransitioner
    {
        public enum SceneID
        {
            BATTLE,
            POST_GAME,
        }

        public static SceneTransitioner I { get; } = new SceneTransitioner();

        /// <summary>
        /// Loads the scene named as the id; once it is loaded, every ISceneDataReceiver on its
        /// active objects gets the given data together with the extra data objects.
        /// </summary>
        public void TransitionToScene(SceneID sceneID, SceneData sceneData, params object[] extraData)
        {
            var data = new SceneData(sceneData.data.Concat(extraData).ToArray());
            void OnSceneLoaded(Scene scene, LoadSceneMode mode)
            {
                SceneManager.sceneLoaded -= OnSceneLoaded;
                foreach (ISceneDataReceiver receiver in scene.GetRootGameObjects().SelectMany(x => x.GetComponentsInChildren<ISceneDataReceiver>()))
                {
                    receiver.OnReceivedData(data);
                }
            }
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.LoadScene(sceneID.ToString());
        }
    }
}
