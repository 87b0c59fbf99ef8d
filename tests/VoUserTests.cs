/*
 * Exercises game code built on the Vo helpers in small hand-made scenes rather than full fights: a
 * scale pattern generated into an L shape, colour-tinted Variables, a ColorMesh copy, snapped
 * bounce vectors, ordered attack listeners, a cracked tile modifier with its stamp, and
 * mortar-offset tile outlines. Each test resets the engine loop and builds only the objects it
 * needs. MeshedArea and Cross are the geometry checks the scale test uses, and SetField writes
 * private instance fields by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using BeastBreaker;
using BeastBreaker.Battle.TileModifiers;
using BeastBreaker.Beasts.Parts;
using BeastBreaker.Beasts.ScalePattern;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.Records;
using BeastBreaker.Rendering;
using TMPro;
using UnityAsync;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The game's code that stands on Vo: scale patterns (Clipper offsets and clips, flood fill
    /// keys, mesh generation), settings through the singleton manager, meshes with saved colours,
    /// snapped bounces, attack listeners, tile render order and stamps.
    /// </summary>
    public class VoUserTests
    {
        /// <summary>
        /// A collider whose points are the given corners, used as a soft or hard outline.
        /// </summary>
        private static PolygonCollider2D Outline(params Vector2[] points)
        {
            var collider = new GameObject("Outline").AddComponent<PolygonCollider2D>();
            collider.points = points;
            return collider;
        }

        /// <summary>
        /// Twice the signed area of triangle abc: positive when a, b, c turn counter-clockwise,
        /// e.g. (0,0), (1,0), (0,1) gives 1.
        /// </summary>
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
            // Shoelace sum over consecutive vertices, j trailing i and wrapping from last to
            // first, so vertices are taken as the outline in order; the sign gives the winding,
            // e.g. a counter-clockwise unit square gives 1.
            for (int i = 0, j = v.Length - 1; i < v.Length; j = i++)
            {
                outlineArea += (v[j].x * v[i].y - v[i].x * v[j].y) / 2f;
            }
            reflex = 0;
            for (int i = 0; i < v.Length; i++)
            {
                // A corner counts as reflex when it turns against the outline's winding by more
                // than 1 (twice the area), so nearly straight corners are not counted.
                if (Cross(v[i], v[(i + 1) % v.Length], v[(i + 2) % v.Length]) * Mathf.Sign(outlineArea) < -1f) reflex++;
            }
            float triangleArea = 0f;
            for (int t = 0; t < mesh.triangles.Length; t += 3)
            {
                float twice = Cross(v[mesh.triangles[t]], v[mesh.triangles[t + 1]], v[mesh.triangles[t + 2]]);
                // Each triangle must wind clockwise in x and y (cross at most 0.01); its area is
                // then added as a positive amount.
                Assert.True(twice <= 0.01f, "a triangle faces away from the camera");
                triangleArea -= twice / 2f;
            }
            // Precision 0 means the triangles must cover the outline's area to the nearest whole
            // unit.
            Assert.Equal(Mathf.Abs(outlineArea), triangleArea, 0);
            Assert.Equal(v.Length, mesh.uv.Length);
            return Mathf.Abs(outlineArea);
        }

        [Fact]
        public void HexScalesAreClippedToAnLShapedOutlineAndMeshedWhole()
        {
            EngineLoop.Reset();
            var log = new List<string>();
            // Debug.output is sent to the list and put back in finally even if ShowPreview throws,
            // so later tests keep the normal output.
            System.Action<string> output = Debug.output;
            Debug.output = log.Add;
            var generator = new GameObject("Scales").AddComponent<ScalePatternGenerator>();
            generator.enableSingle = false;
            generator.enableHex = true;
            // The soft outline is a 600 unit square; the hard one is the same square with its
            // upper right quarter (x > 0, y > 0) cut away, which makes the L.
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
                // Centres with both coordinates above 1 would lie in the removed quarter; 1 rather
                // than 0 allows for centres on the cut edges.
                Assert.False(center.x > 1f && center.y > 1f, "a scale sits in the cut-out quarter");
                float inner = MeshedArea(scale, "InnerScale", out _);
                // Only the outer meshes' reflex corners are added up.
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

            // A value above its second number shows green (5 over 3), one below it red (2 under
            // 3), and one converted from a bare int is plain text.
            Assert.Equal("<color=#66E666>5</color>", new Variable(5, 3).GetDisplayString());
            Assert.Equal("<color=#FF5959>2</color>", new Variable(2, 3).GetDisplayString());
            Assert.Equal("3", ((Variable)3).GetDisplayString());
        }

        [Fact]
        public void ColorMeshPaintsTheCornersOfItsOwnCopy()
        {
            EngineLoop.Reset();
            // A 2 by 1 quad with vertices in the order bottom left, bottom right, top left, top
            // right.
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

            // RefreshMesh must put a new mesh on the filter rather than change the shared quad.
            Assert.NotSame(quad, go.GetComponent<MeshFilter>().sharedMesh);
            Color[] colors = go.GetComponent<MeshRenderer>().additionalVertexStreams.colors;
            // The colours live in additionalVertexStreams, one per vertex in vertex order.
            Assert.Equal(new[] { Color.black, Color.blue, Color.green, Color.red }, colors);
        }

        [Fact]
        public void BouncesLeaveTheWallAtLeastOneSnapStepOff()
        {
            EngineLoop.Reset();
            Vector2 up = Vector2.up;

            // A steep bounce only snaps; shallow ones skim the wall after snapping and are turned
            // one 11.25 degree step away from it, towards the side they were heading.
            Assert.Equal(45f, Vo.VoHelp2D.GetAngle(GameManager.BounceAndSnapVectorOffOfSurface(new Vector2(1f, -1.05f), up)), 3);
            // Worked: (1, -1.05) off an up wall becomes (1, 1.05), about 46.4 degrees, which snaps
            // to 45; (1, -0.05) becomes about 2.9 degrees, snaps to 0 and is turned to 11.25, and
            // (-1, -0.05) goes from about 177.1 to 180, then to 168.75.
            Vector2 right = GameManager.BounceAndSnapVectorOffOfSurface(new Vector2(1f, -0.05f), up);
            Vector2 left = GameManager.BounceAndSnapVectorOffOfSurface(new Vector2(-1f, -0.05f), up);
            Assert.Equal(11.25f, Vo.VoHelp2D.GetAngle(right), 3);
            Assert.Equal(168.75f, Vo.VoHelp2D.GetAngle(left), 3);
            Assert.Equal(1f, left.magnitude, 5);
            // -93 / 11.25 is about -8.27, which rounds to -8 steps, giving -90.
            Assert.Equal(-90f, GameManager.SnapAngle(-93f));
        }

        [Fact]
        public void AttackListenersRunOneAtATimeInOrderBeforeTheDamageLands()
        {
            EngineLoop.Reset();
            var entity = new GameObject("Part").AddComponent<Entity>();
            entity.health.SetAmount(10);
            var order = new List<string>();
            async Task Halve(AttackRecord record)
            {
                order.Add("halve");
                await Await.NextUpdate();
                record.damage.SetAmount(record.damage.amount / 2);
            }
            void Note(AttackRecord record) => order.Add("note " + record.damage.amount);
            void Once(AttackRecord record)
            {
                order.Add("once");
                entity.onAttacked -= Once;
            }
            // Halve waits a frame, so the order only holds if Damage waits for each listener in
            // turn; Once unsubscribes itself on its first call, and Note, added twice, runs twice.
            entity.onAttacked += Halve;
            entity.onAttacked += Once;
            entity.onAttacked += Note;
            entity.onAttacked += Note;

            // Right after Damage is called only Halve has run and health is unchanged, since Halve
            // is waiting for the next update and the listeners after it wait too.
            Task first = entity.Damage(6, null);
            Assert.Equal(new[] { "halve" }, order);
            Assert.Equal(10, entity.health.amount);
            EngineLoop.RunUntil(() => first.IsCompleted);
            Task second = entity.Damage(4, null);
            EngineLoop.RunUntil(() => second.IsCompleted);

            // First attack: 6 halved to 3 (note 3 twice), health 10 to 7; second: 4 halved to 2
            // with Once already gone, health 7 to 5.
            Assert.Equal(new[] { "halve", "once", "note 3", "note 3", "halve", "note 2", "note 2" }, order);
            Assert.Equal(5, entity.health.amount);

            // A failing listener stops the attack, and the caller sees why.
            entity.onAttacked += Fail;
            Task failed = entity.Damage(4, null);
            EngineLoop.RunUntil(() => failed.IsCompleted);
            // The listener's exception comes back as the faulted task's inner exception, and
            // health stays 5.
            Assert.IsType<InvalidOperationException>(failed.Exception.InnerException);
            Assert.Equal(5, entity.health.amount);
            void Fail(AttackRecord record) => throw new InvalidOperationException("parried");
        }

        private static void SetField(object target, string name, object value)
        {
            // Only non-public instance fields are searched; GetField gives null for a name it
            // doesn't find, and the call then throws.
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        [Fact]
        public void CrackedPartsDrawTheCrackOverTheTileAndStampTheBonusDamage()
        {
            EngineLoop.Reset();
            var go = new GameObject("Part");
            go.transform.position = new Vector3(50f, 20f);
            go.AddComponent<PolygonCollider2D>();
            var part = go.AddComponent<BeastBreakable>();
            var inner = new GameObject("Inner").AddComponent<MeshGenerator>();
            inner.transform.SetParent(go.transform, false);
            inner.outline = new List<Vector2> { new Vector2(-10, -10), new Vector2(10, -10), new Vector2(10, 10), new Vector2(-10, 10) };
            inner.renderOrder.sortingLayer = "Beast";
            part.tile.innerTile = inner;
            // The inner tile's renderer takes the tile's order plus one (5 gives 6) and its
            // sorting layer from renderOrder.
            part.tile.orderInLayer = 5;
            Assert.Equal(6, inner.meshRenderer.sortingOrder);
            Assert.Equal("Beast", inner.meshRenderer.sortingLayerName);

            var crackedObject = new GameObject("Cracked");
            var cracked = crackedObject.AddComponent<CrackedModifier>();
            var crack = new GameObject("Crack").AddComponent<MeshGenerator>();
            crack.transform.SetParent(crackedObject.transform, false);
            SetField(cracked, "bonusDamage", 2);
            SetField(cracked, "meshGenerator", crack);
            cracked.SetBeastPart(part);

            // After SetBeastPart the crack draws at 7, one above the inner tile, on the same
            // layer, with a mesh made from the inner outline: its four corners, UVs on the unit
            // square and two triangles.
            Assert.Equal(7, crack.meshRenderer.sortingOrder);
            Assert.Equal("Beast", crack.meshRenderer.sortingLayerName);
            Mesh mesh = crack.GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal(inner.outline.Select(p => (Vector3)p), mesh.vertices);
            Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) }, mesh.uv);
            Assert.Equal(6, mesh.triangles.Length);

            part.entity.health.SetAmount(10);
            // With bonus damage 2, 3 damage takes health from 10 to 5 and puts a CRACKED stamp at
            // the part's position.
            part.entity.Damage(3, null);
            Assert.Equal(5, part.entity.health.amount);
            TextMeshPro stamp = VoStampManager.I.GetComponentInChildren<TextMeshPro>();
            Assert.Equal("CRACKED", stamp.text);
            Assert.Equal(new Vector3(50f, 20f), stamp.transform.position);
            // After half a second the stamp has risen to between 50 and 80 and partly faded; by
            // 1.1 seconds it has been destroyed.
            EngineLoop.RunSeconds(0.5f);
            Assert.InRange(stamp.transform.position.y, 50f, 80f);
            Assert.InRange(stamp.color.a, 0.5f, 0.9f);
            EngineLoop.RunSeconds(0.6f);
            Assert.False(stamp);
        }

        [Fact]
        public void TileOutlinesAreOffsetByTheMortarInWorldUnits()
        {
            EngineLoop.Reset();
            var shape = new GameObject("Tile").AddComponent<TileShape_Polygon>();
            shape.transform.position = new Vector3(100f, 0f);
            shape.transform.localScale = new Vector3(2f, 2f, 1f);
            // A four-sided polygon under a 2× scale: outlines come back in local units, half the
            // world ones.
            shape.sides = 4;

            // The diamond reaches 100 world units out; an 8 unit mortar moves its sides, so the
            // inner corners come in by 8 * sqrt(2), and the outer ones round off 8 units out, with
            // arcs as chords 0.3 world units (0.15 local) short at most.
            List<Vector2> inner = shape.GetInnerOutline();
            Assert.Equal(4, inner.Count);
            // Worked: (100 - 8 × 1.414) / 2 = (100 - 11.31) / 2 ≈ 44.34 local for every inner
            // corner.
            Assert.All(inner, p => Assert.Equal((100f - 8f * Mathf.Sqrt(2f)) / 2f, p.magnitude, 2));
            List<Vector2> outer = shape.GetOuterOutline();
            Assert.True(outer.Count > 8);
            // The outer corners reach (100 + 8) / 2 = 54 local, and 53.85 allows for the 0.15
            // chord shortfall.
            Assert.InRange(outer.Max(p => p.magnitude), 53.85f, 54.01f);
            Assert.All(outer, p => Assert.InRange(p.magnitude, 25f + 4f, 54.01f));

            shape.radius = 5f;
            // With radius 5 the mortar leaves no inner outline, and the result is null rather than
            // an empty list.
            Assert.Null(shape.GetInnerOutline());
        }
    }
}
