using System.Collections.Generic;
using System.Linq;
using BeastBreaker;
using BeastBreaker.Beasts.ScalePattern;
using BeastBreaker.Rendering;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's code that stands on Vo: scale patterns (Clipper offsets and clips, flood fill
    /// keys, mesh generation), settings through the singleton manager, meshes with saved colours.
    /// </summary>
    public class VoUserTests
    {
        private static PolygonCollider2D Outline(params Vector2[] points)
        {
            var collider = new GameObject("Outline").AddComponent<PolygonCollider2D>();
            collider.points = points;
            return collider;
        }

        private static float Cross(Vector3 a, Vector3 b, Vector3 c)
        {
            return (b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x);
        }

        /// <summary>
        /// The area of a generated mesh's outline, checked against the sum of its triangles, each
        /// of which must face the camera; reflex counts the outline's sharp inward corners.
        /// </summary>
        private static float MeshedArea(Transform scale, string name, out int reflex)
        {
            Mesh mesh = scale.GetComponentsInChildren<MeshFilter>().Single(f => f.name == name).sharedMesh;
            Vector3[] v = mesh.vertices;
            float outlineArea = 0f;
            for (int i = 0, j = v.Length - 1; i < v.Length; j = i++)
            {
                outlineArea += (v[j].x * v[i].y - v[i].x * v[j].y) / 2f;
            }
            reflex = 0;
            for (int i = 0; i < v.Length; i++)
            {
                if (Cross(v[i], v[(i + 1) % v.Length], v[(i + 2) % v.Length]) * Mathf.Sign(outlineArea) < -1f) reflex++;
            }
            float triangleArea = 0f;
            for (int t = 0; t < mesh.triangles.Length; t += 3)
            {
                float twice = Cross(v[mesh.triangles[t]], v[mesh.triangles[t + 1]], v[mesh.triangles[t + 2]]);
                Assert.True(twice <= 0.01f, "a triangle faces away from the camera");
                triangleArea -= twice / 2f;
            }
            Assert.Equal(Mathf.Abs(outlineArea), triangleArea, 0);
            Assert.Equal(v.Length, mesh.uv.Length);
            return Mathf.Abs(outlineArea);
        }

        [Fact]
        public void HexScalesAreClippedToAnLShapedOutlineAndMeshedWhole()
        {
            EngineLoop.Reset();
            var log = new List<string>();
            System.Action<string> output = Debug.output;
            Debug.output = log.Add;
            var generator = new GameObject("Scales").AddComponent<ScalePatternGenerator>();
            generator.enableSingle = false;
            generator.enableHex = true;
            generator.softOutline = Outline(new Vector2(-300, -300), new Vector2(300, -300), new Vector2(300, 300), new Vector2(-300, 300));
            generator.hardOutline = Outline(new Vector2(-300, -300), new Vector2(300, -300), new Vector2(300, 0), new Vector2(0, 0), new Vector2(0, 300), new Vector2(-300, 300));
            try
            {
                generator.ShowPreview();
            }
            finally
            {
                Debug.output = output;
            }

            // Neighbour centres reached along different paths are one key, so the fill ends well
            // before its 500 cap.
            Assert.Empty(log);
            var scales = generator.generatedPreview.transform.Cast<Transform>().ToList();
            Assert.InRange(scales.Count, 20, 60);
            int reflexCorners = 0;
            foreach (Transform scale in scales)
            {
                Vector3 center = scale.localPosition;
                Assert.False(center.x > 1f && center.y > 1f, "a scale sits in the cut-out quarter");
                float inner = MeshedArea(scale, "InnerScale", out _);
                float outer = MeshedArea(scale, "OuterScale", out int reflex);
                Assert.True(inner > 1300f && outer > inner);
                reflexCorners += reflex;
            }
            // The scale on the L's inner corner keeps that corner when grown.
            Assert.Equal(1, reflexCorners);
        }

        [Fact]
        public void VariablesAreTintedWithTheSettingsColours()
        {
            EngineLoop.Reset();

            Assert.Equal("<color=#66E666>5</color>", new Variable(5, 3).GetDisplayString());
            Assert.Equal("<color=#FF5959>2</color>", new Variable(2, 3).GetDisplayString());
            Assert.Equal("3", ((Variable)3).GetDisplayString());
        }

        [Fact]
        public void ColorMeshPaintsTheCornersOfItsOwnCopy()
        {
            EngineLoop.Reset();
            var quad = new Mesh
            {
                vertices = new[] { new Vector3(0, 0), new Vector3(2, 0), new Vector3(0, 1), new Vector3(2, 1) },
                triangles = new[] { 0, 2, 1, 1, 2, 3 },
            };
            var go = new GameObject("Colored");
            go.AddComponent<MeshFilter>().sharedMesh = quad;
            go.AddComponent<MeshRenderer>();
            var colorMesh = go.AddComponent<ColorMesh>();
            colorMesh.tlColor = Color.red;
            colorMesh.trColor = Color.green;
            colorMesh.blColor = Color.blue;
            colorMesh.brColor = Color.black;

            colorMesh.RefreshMesh();

            Assert.NotSame(quad, go.GetComponent<MeshFilter>().sharedMesh);
            Color[] colors = go.GetComponent<MeshRenderer>().additionalVertexStreams.colors;
            Assert.Equal(new[] { Color.black, Color.blue, Color.green, Color.red }, colors);
        }
    }
}
