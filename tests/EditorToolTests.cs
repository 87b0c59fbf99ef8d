/*
 * Checks the scene's editor tools and a few UI and damage-zone components against a running game.
 * Most tests reset the engine loop, start a game that writes into the shared log, trigger a tool
 * through a host command such as "menu <object> <action>" (or let the scene run it at start), and
 * then read the object's meshes, colliders or material property blocks. The ButtonList tests build
 * their own event system and buttons without starting a game. The zone-view tests build their
 * prefabs in code, spawn a view from a pool under the scene's canvas, and drive hovering through
 * host commands.
 */
using System.Collections.Generic;
using System.Linq;
using BeastBreaker;
using BeastBreaker.Arenas.Background;
using BeastBreaker.Beasts;
using BeastBreaker.Beasts.ScalePattern;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.DamageZones;
using BeastBreaker.Player;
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
    /// The editor tools on the scene's objects, run by the host's menu or by the scene; and
    /// ButtonList and the damage zones, which nothing here starts, through their public calls.
    /// </summary>
    public class EditorToolTests
    {
        /// <summary>
        /// Shared by every test in the class and filled by the game through log.Add; Start clears
        /// it, so assertions about "Error" or "Exception" lines see only the current test's output.
        /// </summary>
        private static readonly List<string> log = new List<string>();

        /// <summary>
        /// Clearing the log has to come before Game.Start, or lines written while the game starts
        /// would be lost.
        /// </summary>
        private static Host Start()
        {
            log.Clear();
            return Game.Start(1, null, log.Add);
        }

        /// <summary>
        /// Finds a scene object by name and returns its component of type T.
        /// </summary>
        private static T Tool<T>(string name) => Host.FindObject(name).GetComponent<T>();

        /// <summary>
        /// Reads what the renderer currently holds into a fresh block, so a test can check the
        /// values a tool wrote without touching the material.
        /// </summary>
        private static MaterialPropertyBlock Block(Renderer renderer)
        {
            var block = new MaterialPropertyBlock();
            renderer.GetPropertyBlock(block);
            return block;
        }

        /// <summary>
        /// Each row gives the inclusive range of preview scales the pattern may produce; every
        /// pattern except PenroseP3 expects an exact count.
        /// </summary>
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

            // The pattern name builds both the command and the object name, e.g. "menu ScalesHex
            // Show Preview" for the object "ScalesHex".
            host.Command($"menu Scales{pattern} Show Preview");

            // Casting the preview's transform enumerates its direct children, so only top-level
            // scales are counted.
            Transform[] scales = Tool<ScalePatternGenerator>("Scales" + pattern).generatedPreview.transform.Cast<Transform>().ToArray();
            Assert.InRange(scales.Length, fewest, most);
            foreach (Transform scale in scales)
            {
                // Every mesh under a scale must have at least one triangle, so no scale is left
                // with an empty mesh.
                Assert.All(scale.GetComponentsInChildren<MeshFilter>(), f => Assert.NotEmpty(f.sharedMesh.triangles));
                // Collider points are local to the scale, so adding the scale's local position
                // puts them in the preview's space; a point at x 10 on a scale at x 290 gives 300,
                // inside the 302 bound.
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

            // The four corner colours are expected in this order: black, blue, green, red.
            Assert.Equal(new[] { Color.black, Color.blue, Color.green, Color.red }, Tool<MeshFilter>("ColorMesh").sharedMesh.colors);
            // A rebuild replaces the colour stream and frees the one it made before.
            Mesh stream = Tool<MeshRenderer>("ColorMesh").additionalVertexStreams;
            host.Command("menu ColorMesh Refresh Meshes");
            // A destroyed Unity object converts to false, so this shows the first stream was
            // destroyed rather than left behind.
            Assert.False(stream);
            Assert.True(Tool<MeshRenderer>("ColorMesh").additionalVertexStreams);
        }

        [Fact]
        public void PolygonSnapperSnapsCollidersOnlyInTheEditor()
        {
            EngineLoop.Reset();
            Host host = Start();
            var polygon = Tool<PolygonCollider2D>("PolygonSnapper");
            // Before snapping, the first point still sits off the grid at (149, -51).
            Assert.Equal(new Vector2(149f, -51f), polygon.points[0]);
            // A second path is added so the test shows that every path is snapped, not only the
            // first.
            polygon.pathCount = 2;
            polygon.SetPath(1, new[] { new Vector2(-449f, 451f), new Vector2(-251f, 649f) });

            host.Command("menu PolygonSnapper Update");

            // Points round to the nearest multiple of 100 on each axis: 149 gives 100 and -51
            // gives -100 (-0.51 rounds to -1).
            Assert.Equal(new[] { new Vector2(100f, -100f), new Vector2(300f, 0f), new Vector2(0f, 300f) }, polygon.points);
            // Same rounding on the added path: -449 to -400, 451 to 500, -251 to -300, 649 to 600.
            Assert.Equal(new[] { new Vector2(-400f, 500f), new Vector2(-300f, 600f) }, polygon.GetPath(1));
            // The edge collider on the same object is snapped too.
            Assert.Equal(new[] { new Vector2(-200f, 0f), new Vector2(300f, -300f) }, Tool<EdgeCollider2D>("PolygonSnapper").points);
        }

        [Fact]
        public void UVMaterialTakesScaleAndFlipsFromItsTilingAndWritesTheBlock()
        {
            EngineLoop.Reset();
            Start();

            var material = Tool<UVMaterial>("UVMaterial");
            // Scale and both flips are compared at once as a tuple.
            Assert.Equal((0.25f, true, false), (material.scale, material.flipX, material.flipY));
            Assert.Equal(30f, Block(material.GetComponent<MeshRenderer>()).GetFloat("SpriteRotation"));
        }

        [Fact]
        public void UVMaterialTileTilesByScaleAndFlipsOnTheTilesInnerMesh()
        {
            EngineLoop.Reset();
            Start();

            var material = Tool<UVMaterialTile>("UVTile");
            // Tiling combines the scale with the flips; here x is 0.5 and y is -0.5.
            Assert.Equal(new Vector2(0.5f, -0.5f), material.tiling);
            // The rotation is written on the tile's inner mesh renderer, not on the renderer of
            // the tool's own object.
            Assert.Equal(45f, Block(material.tile.innerTile.meshRenderer).GetFloat("SpriteRotation"));
        }

        [Fact]
        public void GlassMaterialTiltsTheGlossByTheTilesOrder()
        {
            EngineLoop.Reset();
            Start();

            MaterialPropertyBlock block = Block(Tool<Tile>("GlassTile").innerTile.meshRenderer);
            Assert.Equal(3f, block.GetFloat("GlossTilt"));
            // Only a range is checked: the colour tilt must be above zero and no more than 6.28.
            Assert.InRange(block.GetFloat("ColorTilt"), 0.001f, 6.28f);
        }

        /// <summary>
        /// Returns the shortest distance from the point to the closed path: each segment i to i+1
        /// (the modulo joins the last point back to the first) is checked by projecting the point
        /// onto it with the projection clamped to the segment's ends. For path (0,0),(10,0) and
        /// point (5,3), t is 0.5, the nearest point is (5,0) and the distance is 3. An empty path
        /// makes Min throw.
        /// </summary>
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

            foreach (string name in new[] { "TilePolygon", "TileLine", "TilePath" })
            {
                var shape = Tool<TileShape>(name);
                List<Vector2> path = shape.GetLocalPath();
                // Every collider point must lie in a band 7.5 to 8.5 units from the shape's own
                // path, so the collider follows the path at an even offset outside it.
                Assert.All(shape.GetComponent<PolygonCollider2D>().points, p => Assert.InRange(Distance(p, path), 7.5f, 8.5f));
            }
            // The path shape's local path holds 3 points plus its Bezier points.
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

            // The new position is computed against the parent transform and the other circles; the
            // test reads the returned position and does not move the circle.
            Vector2 position = moved.GetValidPosition(moved.transform.parent, others);

            // Touching without overlap: the distance to each other circle's centre must be 150
            // within 0.1.
            Assert.All(others, other => Assert.InRange((position - other.center).magnitude, 149.9f, 150.1f));
        }

        [Fact]
        public void ArenaBackgroundSpawnerPutsOneCopyOfABackgroundUnderItself()
        {
            EngineLoop.Reset();
            Start();

            // Assert.Single fails unless the spawner holds exactly one background, and returns it.
            ArenaBackground background = Assert.Single(Tool<ArenaBackgroundSpawner>("Background").GetComponentsInChildren<ArenaBackground>());
            // Unity appends "(Clone)" to the names of instantiated objects, so the background is a
            // copy, not the asset itself.
            Assert.EndsWith("(Clone)", background.name);
            // The background object must sit directly under the background's own transform.
            Assert.Same(background.transform, background.backgroundObject.transform.parent);
        }

        [Fact]
        public void ButtonListLetsGoOfOnlyItsOwnSelection()
        {
            EngineLoop.Reset();
            var events = new GameObject("EventSystem").AddComponent<EventSystem>();
            var list = new GameObject("List").AddComponent<ButtonList>();
            list.buttons = Enumerable.Range(0, 3).Select(i => (Selectable)new GameObject("Button" + i).AddComponent<Button>()).ToList();
            int lost = 0, changes = 0;
            list.onLoseFocus += () => lost++;
            // Focus(2) runs before onChangeFocus is subscribed, so the change counter sees only
            // later changes.
            list.Focus(2);
            list.onChangeFocus += () => changes++;

            // The index is clamped into the shorter list, and that button of the new list is
            // selected.
            list.ReplaceFullList(list.buttons.Take(2).ToList());
            // Index 2 does not exist in a two-button list, so it is clamped to 1.
            Assert.Same(list.buttons[1], list.selectedButton);
            // The event system selects the same button, and the replace counts as one focus
            // change.
            Assert.Equal(("Button1", 1), (events.currentSelectedGameObject.name, changes));
            // The list leaves a selection that is not one of its buttons alone.
            events.SetSelectedGameObject(new GameObject("Other"));
            // This counts as the first loss of focus even though the selection is kept.
            list.LoseFocus();
            Assert.Equal("Other", events.currentSelectedGameObject.name);
            list.Focus();
            // The list's own button is selected now, so losing focus clears the event system's
            // selection.
            list.LoseFocus();
            Assert.Null(events.currentSelectedGameObject);

            list.Focus();
            list.ReplaceFullList(new List<Selectable>());
            // Replacing the list with an empty one drops focus and clears the static focused list.
            Assert.False(list.isFocused);
            Assert.Null(ButtonList.focusedList);
            // Three losses: the two LoseFocus calls and the replace with an empty list.
            Assert.Equal(3, lost);
        }

        [Fact]
        public void ButtonListFocusWrapsPastUnusableEndsToTheUsableButton()
        {
            EngineLoop.Reset();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var list = new GameObject("List").AddComponent<ButtonList>();
            list.buttons = Enumerable.Range(0, 3).Select(i => (Selectable)new GameObject("Button" + i).AddComponent<Button>()).ToList();
            // Focusing index 2 and letting go leaves the list at that index for the next Focus().
            list.Focus(2);
            list.LoseFocus();
            list.buttons[0].interactable = false;
            list.buttons[2].interactable = false;

            // Starting from the unusable button 2, the search wraps past button 0, also unusable,
            // to button 1.
            list.Focus();
            Assert.Same(list.buttons[1], list.selectedButton);
        }

        [Fact]
        public void DamageZoneHooksRunEachEffectOnTheZonesTargets()
        {
            EngineLoop.Reset();
            Host host = Start();
            // The single Avatar prefab is instantiated and joins the fight so the zone has a
            // target.
            var avatar = Object.Instantiate(Build.Prefabs<Avatar>().Single());
            avatar.JoinFight();
            var source = new GameObject("Mouth").AddComponent<Entity>();
            GameObject zone = new GameObject("Zone");
            // The zone needs a collider before it can find overlapping entities.
            zone.AddComponent<TileShape_Polygon>().CreateCollider();
            var attack = zone.AddComponent<BeastAttack>();
            // The mouth entity is the attacker credited with damage from the zone.
            attack.attackingEntities = new List<Entity> { source };
            // The definition runs three effects in this order: bite, acid, sticky.
            var definition = Build.Asset<DamageZoneDefinition>("Zone", d => d.effects = new List<DamageZoneEffect> { Build.Asset<BeastAttackEffect>("Bite"), Build.Asset<AcidEffect>("Acid"), Build.Asset<StickyEffect>("Sticky") });
            var value = new DamageZoneValue { def = definition };
            value.magnitude.SetAmount(1);
            var attackers = new List<IDamageDealer>();
            // Records the attacker of every damage the avatar takes, in order.
            avatar.entity.onDamaged += record => attackers.Add(record.attacker);

            // The zone's overlaps are gathered before any hook runs, so the hooks know which
            // entities to act on.
            attack.EvaluateAllOverlappingEntities();
            var trigger = definition.OnTriggerAttack(attack, value);
            // Each hook returns a task; the loop is run until it completes, and the assert fails
            // if it never does.
            Assert.True(EngineLoop.RunUntil(() => trigger.IsCompleted));
            var stop = definition.OnEntityStopMove(avatar.entity, attack, value);
            Assert.True(EngineLoop.RunUntil(() => stop.IsCompleted));

            // Damage came twice, both times credited to the mouth entity.
            Assert.Equal(new IDamageDealer[] { source, source }, attackers);
            Assert.Equal(1, avatar.entity.health.amount);
            Assert.Equal(1, avatar.actions.amount);
            // The zone's own object ends up deactivated.
            Assert.False(zone.activeSelf);
            Assert.DoesNotContain(log, l => l.StartsWith("Exception: "));
        }

        /// <summary>
        /// A value view of an "AcidZone" of magnitude 2, drawn from the zones view's pool under the
        /// scene's canvas, with its detail popup prefab.
        /// </summary>
        private static DamageZoneValueView ZoneValueView(bool hasMagnitude = true)
        {
            // The detail popup is built first, because the value prefab keeps a reference to it as
            // its popup prefab; its title sits 30 above the centre and its description 30 below.
            GameObject popup = Build.Prefab("ZoneDetail");
            popup.Add<HoverPopup>();
            TMP_Text description = BattleScene.Text(popup, "ZoneDescription", 0f, -30f);
            var detail = popup.Add<DamageZoneDetailView>(d =>
            {
                d.title = BattleScene.Text(popup, "ZoneTitle", 0f, 30f);
                d.icon = popup.Add<Image>();
                // The description's text is wrapped in a HoverText; the cast throws unless that
                // text is a TextMeshProUGUI.
                d.description = description.gameObject.Add<HoverText>(h => h.textField = (TextMeshProUGUI)description);
            });
            GameObject prefab = Build.Prefab("ZoneValue");
            prefab.Add<DamageZoneValueView>(v =>
            {
                v.icon = prefab.Add<Image>();
                v.background = BattleScene.UI(prefab, "Pattern", 0f, 0f, 40f, 40f).Add<Image>();
                v.magnitudeView = BattleScene.Resource(prefab, "Magnitude", 0f, 0f);
                v.popupPrefab = detail;
                v.hoverAttachPoint = prefab.transform;
            });
            GameObject zones = BattleScene.UI(Host.FindObject("Canvas"), "DamageZones", 0f, 0f, 200f, 50f);
            // Adds the zones view with a pool of the value prefab and takes one view from that
            // pool.
            var view = zones.Add<DamageZonesView>(z => z.viewPool = zones.Add<PrefabPool>(p => p.prefab = prefab)).viewPool.Spawn<DamageZoneValueView>();
            var value = new DamageZoneValue
            {
                def = Build.Asset<DamageZoneDefinition>("AcidZone", d =>
                {
                    d.displayName = "Acid";
                    d.description = "Burns [magnitude] health";
                    d.color = Color.green;
                    d.uiTiling = 4f;
                    // With false, the definition says the zone has no magnitude, which the view
                    // answers by hiding its magnitude display.
                    d.hasMagnitude = hasMagnitude;
                }),
            };
            // Magnitude is set before SetValue, so the view starts out showing 2.
            value.magnitude.SetAmount(2);
            view.SetValue(value);
            return view;
        }

        [Fact]
        public void ZoneValueViewFollowsItsMagnitudeOrHidesIt()
        {
            EngineLoop.Reset();
            Start();
            DamageZoneValueView view = ZoneValueView();

            // The view takes the definition's asset name, not the prefab's.
            Assert.Equal("AcidZone", view.name);
            // The definition's uiTiling of 4 becomes the background image's pixels-per-unit
            // multiplier.
            Assert.Equal(4f, view.background.pixelsPerUnitMultiplier);
            // The background's alpha is 0.75 even though the definition's green is fully opaque.
            Assert.Equal(0.75f, view.background.color.a);
            // Changing the magnitude after SetValue still updates the text, so the view follows
            // the value.
            view.value.magnitude.SetAmount(5);
            Assert.Equal("5", view.magnitudeView.text.text);
            Assert.False(ZoneValueView(false).magnitudeView.gameObject.activeSelf);
        }

        [Fact]
        public void HoveringAZoneValueSummonsOneDetailPopupWithItsDescription()
        {
            EngineLoop.Reset();
            Host host = Start();
            DamageZoneValue value = ZoneValueView().value;

            // Hovers the value view by its object name.
            host.Command("hover AcidZone");
            var popup = Assert.Single(Host.FindObject("Canvas").GetComponentsInChildren<DamageZoneDetailView>());
            Assert.Equal("Acid", popup.title.text);
            // The [magnitude] token is replaced by the current magnitude inside a colour tag.
            Assert.Equal("Burns <color=#FF5959>2</color> health", popup.description.textField.text);
            host.Command("unhover");
            // Unhovering hides the popup rather than destroying it.
            Assert.False(popup.gameObject.activeSelf);
            value.magnitude.SetAmount(3);
            host.Command("hover AcidZone");
            // Hovering again reuses the same popup instead of making a second one.
            Assert.Same(popup, Assert.Single(Host.FindObject("Canvas").GetComponentsInChildren<DamageZoneDetailView>()));
            // The reused popup refreshes its description from the new magnitude of 3.
            Assert.Contains(">3<", popup.description.textField.text);
        }
    }
}
