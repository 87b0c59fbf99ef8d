using System;
using System.Collections.Generic;
using UnityEngine;
using Vo;

/// <summary>
/// Builds a flat mesh from an outline (any simple polygon, concave too) into its MeshFilter, with
/// UVs spanning the outline's bounds, so meshes from the same outline line up.
/// </summary>
[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class MeshGenerator : MonoBehaviour
{
    /// <summary>
    /// The renderer's sorting: setting either value applies it to the renderer at once.
    /// </summary>
    [Serializable]
    public class RenderOrder
    {
        [SerializeField]
        private string _sortingLayer = "Default";
        [SerializeField]
        private int _orderInLayer;

        internal Renderer renderer;

        public string sortingLayer
        {
            get { return this._sortingLayer; }
            set { this._sortingLayer = value; this.Apply(); }
        }

        public int orderInLayer
        {
            get { return this._orderInLayer; }
            set { this._orderInLayer = value; this.Apply(); }
        }

        internal void Apply()
        {
            if (this.renderer == null) return;
            this.renderer.sortingLayerName = this._sortingLayer;
            this.renderer.sortingOrder = this._orderInLayer;
        }
    }

    public List<Vector2> outline = new List<Vector2>();
    public Material material;
    public MeshRenderer meshRenderer;
    public RenderOrder renderOrder = new RenderOrder();

    private void Awake()
    {
        this.FindRenderer();
    }

    private void FindRenderer()
    {
        if (this.meshRenderer == null) this.meshRenderer = this.GetComponent<MeshRenderer>();
        this.renderOrder.renderer = this.meshRenderer;
        this.renderOrder.Apply();
    }

    /// <summary>
    /// Triangulates the outline into a new mesh and applies the material (when set) and the
    /// render order.
    /// </summary>
    public void Generate()
    {
        this.FindRenderer();
        if (this.material != null) this.meshRenderer.sharedMaterial = this.material;
        var vertices = new Vector3[this.outline.Count];
        var uv = new Vector2[this.outline.Count];
        Vector2 min = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 max = new Vector2(float.MinValue, float.MinValue);
        foreach (Vector2 p in this.outline)
        {
            min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
            max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
        }
        for (int i = 0; i < this.outline.Count; i++)
        {
            vertices[i] = this.outline[i];
            uv[i] = VoHelp.Delerp(min, max, this.outline[i]);
        }
        var mesh = new Mesh();
        mesh.vertices = vertices;
        mesh.uv = uv;
        mesh.triangles = Triangulate(this.outline);
        this.GetComponent<MeshFilter>().sharedMesh = mesh;
    }

    /// <summary>
    /// Ear clipping: cuts off convex corners whose triangle holds no other point until one
    /// triangle is left. Triangles wind clockwise as seen from -z, so they face the camera.
    /// </summary>
    private static int[] Triangulate(List<Vector2> points)
    {
        var triangles = new List<int>();
        var left = new List<int>();
        bool counterClockwise = VoHelp2D.SignedArea(points) > 0f;
        for (int i = 0; i < points.Count; i++)
        {
            left.Add(counterClockwise ? i : points.Count - 1 - i);
        }
        while (left.Count >= 3)
        {
            int ear = left.Count == 3 ? 1 : FindEar(points, left);
            int a = left[(ear + left.Count - 1) % left.Count];
            int b = left[ear];
            int c = left[(ear + 1) % left.Count];
            triangles.Add(a);
            triangles.Add(c);
            triangles.Add(b);
            left.RemoveAt(ear);
        }
        return triangles.ToArray();
    }

    /// <summary>
    /// The index in left of a corner that can be cut off; the first corner when the rest is
    /// degenerate (collinear), which only adds empty triangles.
    /// </summary>
    private static int FindEar(List<Vector2> points, List<int> left)
    {
        for (int i = 0; i < left.Count; i++)
        {
            Vector2 a = points[left[(i + left.Count - 1) % left.Count]];
            Vector2 b = points[left[i]];
            Vector2 c = points[left[(i + 1) % left.Count]];
            if (Cross(b - a, c - b) <= 0f) continue;
            bool empty = true;
            foreach (int other in left)
            {
                Vector2 p = points[other];
                if (p == a || p == b || p == c) continue;
                if (Cross(b - a, p - a) >= 0f && Cross(c - b, p - b) >= 0f && Cross(a - c, p - c) >= 0f)
                {
                    empty = false;
                    break;
                }
            }
            if (empty) return i;
        }
        return 0;
    }

    private static float Cross(Vector2 u, Vector2 v)
    {
        return u.x * v.y - u.y * v.x;
    }
}
