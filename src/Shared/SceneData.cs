using System.Linq;

namespace BeastBreaker.Shared
{
    /// <summary>
    /// The data objects a scene is entered with.
    /// </summary>
    public class SceneData
    {
        public readonly object[] data;

        public SceneData(params object[] data)
        {
            this.data = data;
        }

        /// <summary>
        /// The first data object of type T, or null.
        /// </summary>
        public T GetData<T>() where T : class => this.data.OfType<T>().FirstOrDefault();
    }
}
