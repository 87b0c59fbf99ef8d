using UnityEngine;

namespace Vo
{
    /// <summary>
    /// Base of components that edit their mesh in code: SaveMesh stores the edited mesh in a
    /// serialized field, so copies and reloads get it back in Awake instead of the original
    /// shared one.
    /// </summary>
    public class VoSerializeMesh : MonoBehaviour
    {
        protected MeshFilter meshFilter;
        protected MeshRenderer meshRenderer;
        [SerializeField, HideInInspector]
        protected Mesh mesh;

        public virtual void Awake()
        {
            this.meshFilter = this.GetComponent<MeshFilter>();
            this.meshRenderer = this.GetComponent<MeshRenderer>();
            if (this.mesh != null) this.meshFilter.sharedMesh = this.mesh;
            else this.mesh = this.meshFilter.sharedMesh;
        }

        /// <summary>
        /// Subclasses rebuild their vertex colours here; the base picks up the filter's current
        /// mesh first.
        /// </summary>
        public virtual void RebuildColors()
        {
            this.mesh = this.meshFilter.sharedMesh;
        }

        protected void SaveMesh()
        {
            this.mesh = this.meshFilter.sharedMesh;
        }
    }
}
