namespace BeastBreaker.Shared
{
    /// <summary>
    /// A component of a scene that takes the data the scene was entered with.
    /// </summary>
    public interface ISceneDataReceiver
    {
        void OnReceivedData(SceneData data);
    }
}
