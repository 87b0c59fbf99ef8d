/*
 * Builds a tree of sample objects for the editor tools far to one side of the arena, and adds a
 * background spawner to the arena itself. Every tool object is created beneath one root that stays
 * inactive while its components are added and configured, and the root is switched on only at the
 * end. The background prefabs are cached in a static field and reused across calls until Unity
 * reports the first one destroyed.
 */
using System.Collections.Generic;
using BeastBreaker;
using BeastBreaker.Arenas;
using BeastBreaker.Arenas.Background;
using BeastBreaker.Beasts.ScalePattern;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.Rendering;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The objects the editor tools work on, as a designer has them open in the editor: a scale
    /// pattern generator per pattern, a coloured quad, a snapping collider, UV and glass tiles, one
    /// shape of each kind, packing circles, and the arena's background spawner. They sit well
    /// outside the arena so the fight never meets them.
    /// </summary>
    public static class EditorContent
    {
        private static readonly string[] Patterns = { "Single", "Grid", "Hex", "Circles", "PenroseP3" };

        private static ArenaBackground[] backgrounds;

        public static void Load(Arena arena)
        {
            var root = new GameObject("EditorTools");
            // While the root is inactive, Unity holds back Awake and OnEnable on everything added
            // beneath it until SetActive(true) at the end. Each component therefore already has
            // the fields its init lambda sets when it first runs.
            root.SetActive(false);
            root.transform.position = new Vector3(20000f, 0f, 0f);
            // This 600 by 600 square, centred on the child, serves as both outlines of every
            // pattern generator.
            Vector2[] square = { new Vector2(-300f, -300f), new Vector2(300f, -300f), new Vector2(300f, 300f), new Vector2(-300f, 300f) };

            for (int i = 0; i < Patterns.Length; i++)
            {
                // Generators are spaced 1000 apart along x, so the five patterns sit at 0, 1000,
                // 2000, 3000 and 4000.
                GameObject scales = Build.Child(root, "Scales" + Patterns[i], i * 1000f, 1000f);
                PolygonCollider2D outline = scales.Add<PolygonCollider2D>(c => c.points = square);
                scales.Add<ScalePatternGenerator>(g =>
                {
                    g.softOutline = outline;
                    g.hardOutline = outline;
                    // Turns Single off and then turns on the pattern named by i, so for i = 0 the
                    // second call re-enables Single. The lambda reads the loop variable i, which
                    // holds the right value only while Add runs init straight away.
                    g.Set("enableSingle", false).Set("enable" + Patterns[i], true);
                });
            }

            GameObject quad = Build.Child(root, "ColorMesh");
            // The vertices run bottom-left, bottom-right, top-left, top-right over a 200 by 100
            // quad, and the two triangles share the diagonal from vertex 1 to vertex 2.
            quad.Add<MeshFilter>().sharedMesh = new Mesh
            {
                vertices = new[] { new Vector3(0f, 0f), new Vector3(200f, 0f), new Vector3(0f, 100f), new Vector3(200f, 100f) },
                triangles = new[] { 0, 2, 1, 1, 2, 3 },
            };
            quad.Add<MeshRenderer>();
            quad.Add<ColorMesh>(m =>
            {
                m.tlColor = Color.red;
                m.trColor = Color.green;
                m.blColor = Color.blue;
                m.brColor = Color.black;
            });

            GameObject snapper = Build.Child(root, "PolygonSnapper", 0f, -500f);
            snapper.Add<PolygonCollider2D>().points = new[] { new Vector2(149f, -51f), new Vector2(251f, 49f), new Vector2(-49f, 260f) };
            snapper.Add<EdgeCollider2D>().points = new[] { new Vector2(-160f, 40f), new Vector2(320f, -260f) };
            snapper.Add<PolygonSnapper>();

            GameObject uv = Build.Child(root, "UVMaterial", 1000f, -500f);
            uv.Add<MeshRenderer>();
            uv.Add<UVMaterial>(m =>
            {
                m.uniformScale = false;
                m.tiling = new Vector2(-0.25f, 0.5f);
                m.rotation = 30f;
            });

            Shape<TileShape_Polygon>(root, "TilePolygon", 0f, -1500f, s => s.sides = 5);
            Shape<TileShape_Circle>(root, "TileCircle", 300f, -1500f, s => s.radius = 100f);
            Shape<TileShape_Line>(root, "TileLine", 600f, -1500f, s => s.radius = 50f);
            Shape<TileShape_Path>(root, "TilePath", 900f, -1500f, s => s.pathPoints = new List<Vector3> { new Vector3(-100f, -100f), new Vector3(-100f, 100f, 30f), new Vector3(100f, 100f), new Vector3(100f, -100f) });
            Tile(root, "GlassTile", 0f).gameObject.Add<GlassMaterial>();
            Tile(root, "UVTile", 300f).gameObject.Add<UVMaterialTile>(m =>
            {
                m.scale = 0.5f;
                m.flipY = true;
                m.rotation = 45f;
            });

            GameObject packing = Build.Child(root, "PackingCircles", 0f, -2500f);
            Circle(packing, "PackingA", 0f, 0f, 100f);
            Circle(packing, "PackingB", 250f, 0f, 100f);
            // PackingMoved's centre is about 63 from PackingA's, less than their radius sum of
            // 150, so those two overlap. A and B are 250 apart against a sum of 200, which leaves
            // a gap of 50.
            Circle(packing, "PackingMoved", 60f, 20f, 50f);

            // Unity's == reports a destroyed object as null, so the cached pair is rebuilt on the
            // first call and again once the first background no longer exists.
            if (backgrounds == null || backgrounds[0] == null)
            {
                backgrounds = new[] { Background("BackgroundA"), Background("BackgroundB") };
            }
            // This spawner is a child of the arena, not of the inactive tools root, so the root's
            // deferred activation does not hold it back.
            Build.Child(arena.gameObject, "Background").Add<ArenaBackgroundSpawner>().backgrounds = backgrounds;
            root.SetActive(true);
        }

        /// <summary>
        /// A tile shape with the collider the tile editor makes from it.
        /// </summary>
        private static T Shape<T>(GameObject root, string name, float x, float y, System.Action<T> init = null) where T : TileShape
        {
            // CreateCollider runs after init so that the collider is built from the sides, radius
            // or path points just set.
            T shape = Build.Child(root, name, x, y).Add(init);
            shape.CreateCollider();
            return shape;
        }

        /// <summary>
        /// A beast tile: a hexagon shape with its collider and the inner mesh shrunk by the mortar,
        /// drawn at order 3.
        /// </summary>
        private static Tile Tile(GameObject root, string name, float x)
        {
            TileShape_Polygon shape = Shape<TileShape_Polygon>(root, name, x, -2000f);
            // Shape has already created the collider before the inner outline is read, and
            // Generate runs only once that outline is assigned.
            MeshGenerator inner = Build.Child(shape.gameObject, "Inner").Add<MeshGenerator>(m => m.outline = shape.GetInnerOutline());
            inner.Generate();
            return shape.gameObject.Add<Tile>(t =>
            {
                t.innerTile = inner;
                t.orderInLayer = 3;
            });
        }

        private static PackingCircle Circle(GameObject parent, string name, float x, float y, float radius)
        {
            return Build.Child(parent, name, x, y).Add<PackingCircle>(c =>
            {
                c.gameObject.layer = PackingCircle.PackingLayer;
                c.radius = radius;
            });
        }

        private static ArenaBackground Background(string name)
        {
            GameObject prefab = Build.Prefab(name);
            GameObject sprite = Build.Child(prefab, "Sprite");
            sprite.Add<SpriteRenderer>();
            return prefab.Add<ArenaBackground>(b =>
            {
                b.size = 5000f;
                b.backgroundObject = sprite;
            });
        }
    }
}
