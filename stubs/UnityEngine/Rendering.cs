// Stand-in for UnityEngine's rendering types (renderers, meshes, materials, property blocks,
// sprites, textures, particle systems, gizmos) as data holders: nothing is drawn. AnimationCurve
// evaluates its keys as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        private readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
        private bool ownsMaterial;

        /// <summary>The renderer's own copy of its material, made on first read.</summary>
        public Material material
        {
            get
            {
                if (!this.ownsMaterial && this.sharedMaterial != null)
                {
                    this.sharedMaterial = new Material(this.sharedMaterial) { name = this.sharedMaterial.name + " (Instance)" };
                    this.ownsMaterial = true;
                }
                return this.sharedMaterial;
            }
            set
            {
                this.sharedMaterial = value;
                this.ownsMaterial = false;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties) => this.block.CopyFrom(properties);

        public void GetPropertyBlock(MaterialPropertyBlock properties) => properties.CopyFrom(this.block);
    }

    public class MeshRenderer : Renderer
    {
        public Mesh additionalVertexStreams;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public float startWidth = 1f;
        public float endWidth = 1f;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        [SerializeField] private Vector3[] positions = { Vector3.zero, Vector3.forward };

        public int positionCount
        {
            get { return this.positions.Length; }
            set { Array.Resize(ref this.positions, Mathf.Max(value, 0)); }
        }

        /// <summary>Sets the first positionCount positions; the count stays.</summary>
        public void SetPositions(Vector3[] positions)
        {
            Array.Copy(positions, this.positions, Mathf.Min(positions.Length, this.positions.Length));
        }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// These arrays are handed out and stored as they are, so editing a returned array changes
        /// the mesh. Unity's Mesh returns a fresh copy on every read and takes a copy on every set.
        /// </summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        /// <summary>
        /// Any indices are accepted here. Unity rejects triangles that refer to vertices beyond the
        /// vertex count and logs an error.
        /// </summary>
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public bool isReadable { get; private set; } = true;

        public void UploadMeshData(bool markNoLongerReadable)
        {
            // Only the flag changes here, and the arrays stay readable. In Unity, marking a mesh
            // no longer readable frees its CPU copy, so later reads of vertices fail.
            if (markNoLongerReadable) this.isReadable = false;
        }

        internal Mesh Copy()
        {
            return new Mesh
            {
                name = this.name + " Instance",
                vertices = (Vector3[])this.vertices.Clone(),
                normals = (Vector3[])this.normals.Clone(),
                triangles = (int[])this.triangles.Clone(),
                uv = (Vector2[])this.uv.Clone(),
                colors = (Color[])this.colors.Clone(),
            };
        }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        private bool ownsMesh;

        /// <summary>The filter's own copy of its mesh, made on first read.</summary>
        public Mesh mesh
        {
            get
            {
                if (!this.ownsMesh)
                {
                    this.sharedMesh = this.sharedMesh != null ? this.sharedMesh.Copy() : new Mesh();
                    this.ownsMesh = true;
                }
                return this.sharedMesh;
            }
            set
            {
                this.sharedMesh = value;
                this.ownsMesh = false;
            }
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>A stable id per property name.</summary>
        public static int PropertyToID(string name)
        {
            if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
            return id;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;

        private Material()
        {
        }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            this.name = source.name;
            this.shader = source.shader;
            this.color = source.color;
        }
    }

    /// <summary>Per-renderer shader values, kept by property id.</summary>
    public class MaterialPropertyBlock
    {
        private readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public void SetFloat(int nameID, float value) => this.values[nameID] = value;
        public void SetFloat(string name, float value) => this.SetFloat(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => this.values[nameID] = value;
        public void SetColor(string name, Color value) => this.SetColor(Shader.PropertyToID(name), value);
        public void SetVector(string name, Vector4 value) => this.values[Shader.PropertyToID(name)] = value;
        public void SetTexture(string name, Texture value) => this.values[Shader.PropertyToID(name)] = value;

        public float GetFloat(int nameID) => this.values.TryGetValue(nameID, out object v) && v is float f ? f : 0f;
        public float GetFloat(string name) => this.GetFloat(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => this.values.TryGetValue(nameID, out object v) && v is Color c ? c : Color.clear;
        public Color GetColor(string name) => this.GetColor(Shader.PropertyToID(name));

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            this.values.Clear();
            foreach (var pair in other.values)
            {
                this.values[pair.Key] = pair.Value;
            }
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class TextAsset : Object
    {
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Curve = new Keyframe[0];

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        /// <summary>The keys, kept in time order.</summary>
        public Keyframe[] keys
        {
            get { return (Keyframe[])this.m_Curve.Clone(); }
            set
            {
                this.m_Curve = (Keyframe[])value.Clone();
                Array.Sort(this.m_Curve, (a, b) => a.time.CompareTo(b.time));
            }
        }

        /// <summary>
        /// Hermite interpolation between the two keys around time, from their values and tangents
        /// (an infinite tangent holds the earlier value); clamped to the first and last keys.
        /// </summary>
        public float Evaluate(float time)
        {
            Keyframe[] k = this.m_Curve;
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 0;
            while (k[i + 1].time <= time) i++;
            Keyframe a = k[i], b = k[i + 1];
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float dt = b.time - a.time, s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * a.outTangent * dt
                + (3f * s2 - 2f * s3) * b.value + (s3 - s2) * b.inTangent * dt;
        }
    }

    /// <summary>
    /// Emits from when it is created (playOnAwake) or played, for duration seconds unless it
    /// loops, until stopped.
    /// </summary>
    public class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;
        private float startTime;
        private bool played;
        private bool stopped;

        internal override void Attach(GameObject gameObject)
        {
            base.Attach(gameObject);
            this.startTime = Time.time;
        }

        public bool isEmitting => !this.stopped && (this.played || this.playOnAwake) && (this.loop || Time.time - this.startTime < this.duration);

        public void Play()
        {
            this.played = true;
            this.stopped = false;
            this.startTime = Time.time;
        }

        public void Stop()
        {
            this.stopped = true;
        }
    }

    /// <summary>Editor drawing aids: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
