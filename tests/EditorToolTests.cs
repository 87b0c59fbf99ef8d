using System.Collections.Generic;
using System.Linq;
using BeastBreaker;
using BeastBreaker.Arenas.Background;
using BeastBreaker.Beasts;
using BeastBreaker.Beasts.ScalePattern;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.DamageZones;
using BeastBreaker.Player;
using BeastBreaker.Pickups;
using BeastBreaker.Rendering;
using BeastBreaker.UI;
using Play;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The editor tools on the scene's objects, run through the host's menu as the editor runs
    /// them or as the scene runs them; and the parts that nothing in this code starts (ButtonList,
    /// damage zones), through their public calls.
    /// </summary>
    public class EditorToolTests
    {
        private static readonly List<string> log = new List<string>();

        private static Host Start()
        {
            log.Clear();
            return Game.Start(1, null, log.Add);
        }

        private static T Tool<T>(string name) => Host.FindObject(name).GetComponent<T>();

        private static MaterialPropertyBlock Block(Renderer renderer)
        {
            var block = new MaterialPropertyBlock();
            renderer.GetPropertyBlock(block);
            return block;
        }

        [Theory]
        [InlineData("Single", 1, 1)]
        [InlineData("Grid", 49, 49)]
        [InlineData("Hex", 59, 59)]
        [InlineData("Circles", 42, 42)]
        [InlineData("PenroseP3", 45, 65)]
        public void EachScalePatternCoversItsOutlineThroughTheMenu(string pattern, int fewest, int most)
        {
            EngineLoop.Reset();
            Host host = Start();

            Assert.True(host.Command($"menu Scales{pattern} Show Preview"));

            Transform[] scales = Tool<ScalePatternGenerator>("Scales" + pattern).generatedPreview.transform.Cast<Transform>().ToArray();
            Assert.InRange(scales.Length, fewest, most);
            foreach (Transform scale in scales)
            {
                Assert.All(scale.GetComponentsInChildren<MeshFilter>(), f => Assert.NotEmpty(f.sharedMesh.triangles));
                Assert.All(scale.GetComponent<PolygonCollider2D>().points, p => Assert.True(Mathf.Abs(p.x + scale.localPosition.x) <= 302f && Mathf.Abs(p.y + scale.localPosition.y) <= 302f));
            }
            Assert.DoesNotContain(log, line => line.StartsWith("Error"));
        }

        [Fact]
        public void ColorMeshBakesTheCornerColoursIntoItsMeshInTheEditor()
        {
            EngineLoop.Reset();
            Host host = Start();

            host.Command("menu ColorMesh Refresh Meshes");

            Assert.Equal(new[] { Color.black, Color.blue, Color.green, Color.red }, Tool<MeshFilter>("ColorMesh").sharedMesh.colors);
        }

        [Fact]
        public void PolygonSnapperSnapsCollidersOnlyInTheEditor()
        {
            EngineLoop.Reset();
            Host host = Start();
            var polygon = Tool<PolygonCollider2D>("PolygonSnapper");
            Assert.Equal(new Vector2(149f, -51f), polygon.points[0]);

            host.Command("menu PolygonSnapper Update");

            Assert.Equal(new[] { new Vector2(100f, -100f), new Vector2(300f, 0f), new Vector2(0f, 300f) }, polygon.points);
            Assert.Equal(new[] { new Vector2(-200f, 0f), new Vector2(300f, -300f) }, Tool<EdgeCollider2D>("PolygonSnapper").points);
        }

        [Fact]
        public void UVMaterialTakesScaleAndFlipsFromItsTilingAndWritesTheBlock()
        {
            EngineLoop.Reset();
            Start();

            var material = Tool<UVMaterial>("UVMaterial");
            Assert.Equal(0.75f, material.scale);
            Assert.True(material.flipX);
            Assert.False(material.flipY);
            Assert.Equal(30f, Block(material.GetComponent<MeshRenderer>()).GetFloat("SpriteRotation"));
        }

        [Fact]
        public void UVMaterialTileTilesByScaleAndFlipsOnTheTilesInnerMesh()
        {
            EngineLoop.Reset();
            Start();

            var material = Tool<UVMaterialTile>("UVTile");
            Assert.Equal(new Vector2(0.5f, -0.5f), material.tiling);
            Assert.Equal(45f, Block(material.tile.innerTile.meshRenderer).GetFloat("SpriteRotation"));
        }

        [Fact]
        public void GlassMaterialTiltsTheGlossByTheTilesOrder()
        {
            EngineLoop.Reset();
            Start();

            MaterialPropertyBlock block = Block(Tool<Tile>("GlassTile").innerTile.meshRenderer);
            Assert.Equal(3f, block.GetFloat("GlossTilt"));
            Assert.InRange(block.GetFloat("ColorTilt"), 0.001f, 6.28f);
        }

        private static float Distance(Vector2 point, List<Vector2> path)
        {
            return Enumerable.Range(0, path.Count).Min(i =>
            {
                Vector2 a = path[i], ab = path[(i + 1) % path.Count] - a;
                return (a + ab * Mathf.Clamp01(Vector2.Dot(point - a, ab) / ab.sqrMagnitude) - point).magnitude;
            });
        }

        [Fact]
        public void TileShapeCollidersLieOneMortarOutsideTheirPaths()
        {
            EngineLoop.Reset();
            Start();

            foreach (string name in new[] { "TilePolygon", "TileLine", "TilePath", "GlassTile" })
            {
                var shape = Tool<TileShape>(name);
                List<Vector2> path = shape.GetLocalPath();
                Assert.All(shape.GetComponent<PolygonCollider2D>().points, p => Assert.InRange(Distance(p, path), 7.5f, 8.5f));
            }
            Assert.Equal(3 + TileShape_Path.kBezierPoints, Tool<TileShape_Path>("TilePath").GetLocalPath().Count);
            Assert.Equal(104f, Tool<CircleCollider2D>("TileCircle").radius);
        }

        [Fact]
        public void PackingCircleIsPushedUntilItOnlyTouchesTheOthers()
        {
            EngineLoop.Reset();
            Start();
            var moved = Tool<PackingCircle>("PackingMoved");
            var others = new List<PackingCircle> { Tool<PackingCircle>("PackingA"), Tool<PackingCircle>("PackingB") };

            Vector2 position = moved.GetValidPosition(moved.transform.parent, others);

            Assert.All(others, other => Assert.InRange((position - other.center).magnitude, 149.9f, 150.1f));
        }

        [Fact]
        public void ArenaBackgroundSpawnerPutsOneCopyOfABackgroundUnderItself()
        {
            EngineLoop.Reset();
            Start();

            ArenaBackground background = Assert.Single(Tool<ArenaBackgroundSpawner>("Background").GetComponentsInChildren<ArenaBackground>());
            Assert.EndsWith("(Clone)", background.name);
            Assert.Same(background.transform, background.backgroundObject.transform.parent);
        }
    }
}
