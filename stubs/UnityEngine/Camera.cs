// Stand-in for UnityEngine.Camera: a perspective camera at its transform, looking along its
// forward, that maps screen points (pixels from the bottom left, z the distance along the view)
// to the world and back.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [field: SerializeField] public float fieldOfView { get; set; } = 60f;
        [field: SerializeField] public float nearClipPlane { get; set; } = 0.3f;
        [field: SerializeField] public float aspect { get; set; } = (float)Screen.width / Screen.height;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera")) return camera;
                }
                return null;
            }
        }

        /// <summary>Half the view's height at distance 1.</summary>
        private float halfHeight => Mathf.Tan(this.fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float y = (position.y / Screen.height * 2f - 1f) * this.halfHeight * position.z;
            float x = (position.x / Screen.width * 2f - 1f) * this.halfHeight * this.aspect * position.z;
            return this.transform.position + this.transform.rotation * new Vector3(x, y, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 view = Quaternion.Inverse(this.transform.rotation) * (position - this.transform.position);
            float x = (view.x / (view.z * this.halfHeight * this.aspect) + 1f) / 2f * Screen.width;
            float y = (view.y / (view.z * this.halfHeight) + 1f) / 2f * Screen.height;
            return new Vector3(x, y, view.z);
        }
    }
}
