/*
 * Builds one beast prefab per brain type, plus an identity asset that points at each. Build calls
 * Beast<T> once per brain. Beast<T> resets the shared root, rig and vitals fields, attaches the
 * beast's components and animator controller, then runs that beast's lambda, whose Bone, Part,
 * Tile, Zone and Area calls hang objects under those fields. Zone depends on the controller
 * already being assigned, because it writes activation curves into the clips whose attack events
 * carry its name. When the lambda returns, tiles closer together than two radii are linked as
 * adjacent, the prefab is registered as addressable, and the identity is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BeastBreaker;
using BeastBreaker.Animation;
using BeastBreaker.AssetManagement;
using BeastBreaker.Beasts;
using BeastBreaker.Beasts.Appearance;
using BeastBreaker.Beasts.Brains;
using BeastBreaker.Beasts.Parts;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.DamageZones;
using BeastBreaker.Data;
using TMPro;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// A beast prefab for each brain, as its prefab file would hold it: a few hex tiles (scales,
    /// cores under bones, breakables, a thorny barrier, a redirect), attack zones named as the
    /// animator's Signal_TriggerAttack events, and an animator controller whose clips send the
    /// turn's signals; and the identities that point at them (displayName is the brain's name
    /// without "Brain"). The avatar spawns at (0, -700), below every beast.
    /// </summary>
    public static class BeastContent
    {
        /// <summary>
        /// Holds the identities in build order. Game falls back to the first one when no beast is
        /// named. It matches other names against displayName ignoring case, which is the brain's
        /// type name without "Brain", such as "RiggedBoar".
        /// </summary>
        public static BeastIdentity[] identities;

        /// <summary>
        /// Serves three purposes: each tile polygon's radius, the spacing of the axial grid in
        /// Tile, and half the distance under which Beast&lt;T&gt; treats two tiles as adjacent.
        /// </summary>
        private const float TileRadius = 100f;
        /// <summary>
        /// Clip puts Setup at 0.2 s and Resolved at 0.9 s. Zone looks for Attack events whose
        /// string parameter equals the zone's own name.
        /// </summary>
        private const string Setup = "Signal_TurnSetUp", Attack = "Signal_TriggerAttack", Resolved = "Signal_TurnResolved";
        /// <summary>
        /// root is the current beast's prefab, and rig is where bones and zones go. Beast&lt;T&gt;
        /// sets both to the same object; only the RiggedShark lambda replaces rig with a "Rig"
        /// child. Both are overwritten per beast, so the helpers are only meaningful inside a parts
        /// lambda.
        /// </summary>
        private static GameObject root, rig;
        /// <summary>
        /// Collects the cores added with vital set, in creation order, so vitals[0] is the current
        /// beast's first vital core, such as the core Shielded makes.
        /// </summary>
        private static List<Entity> vitals;
        /// <summary>
        /// These four materials are shared by every beast's BeastAppearance. Each is created with a
        /// null shader.
        /// </summary>
        private static Material gold, scales, cores, barriers;

        public static void Build()
        {
            gold = new Material((Shader)null) { name = "Gold Scale" };
            scales = new Material((Shader)null) { name = "Scale" };
            cores = new Material((Shader)null) { name = "Core" };
            barriers = new Material((Shader)null) { name = "Barrier" };
            // Only the first beast passes strength 1; every other call keeps the default of 2.
            identities = new[]
            {
                Beast<BasicBrain>("Earth", Controller("Bite"), b =>
                {
                    Shielded("Body", 0, 0, 3);
                    // vitals[0] here is the Body core at (0, 0), whose scales sit at (-1, 0), (0,
                    // -1) and (1, -1). The 5000 by 4000 box is centred on the beast.
                    Zone("Bite", DamageZoneTarget.AvatarsOnly, 0, 0, 5000, 4000, vitals[0]);
                }, 1),
                Beast<BeetleBrain>("Metal", Controller("Pinch"), b =>
                {
                    GameObject arm = Bone("Arm");
                    // The arm bone is made first so that its BeastBone exists to be listed as the
                    // torso's linked bone.
                    GameObject torso = Bone("Torso", arm.GetComponent<BeastBone>());
                    b.torsoCore = Part<BeastCore>(torso, "Torso", 0, 0, 3, true);
                    b.armBone = arm.GetComponent<BeastBone>();
                    // The claw has health 2 but is not vital, so it gets a health display and
                    // stays out of vitals.
                    BeastCore claw = Part<BeastCore>(arm, "Claw", 1, -1, 2);
                    // Plate C at (2, -1) is one axial step from the Claw at (1, -1), so adjacency
                    // links them even though other plates sit on the torso bone. Adjacency ignores
                    // bones.
                    b.possibleTriggerTiles = new[] { Part<BeastScale>(torso, "Plate A", 0, -1), Part<BeastScale>(torso, "Plate B", -1, 0), Part<BeastScale>(arm, "Plate C", 2, -1) }.Select(s => s.GetComponent<Tile>()).ToList();
                    b.frontArea = Area("Front", 0, -1000);
                    b.behindArea = Area("Behind", 0, 1000);
                    Zone("Pinch", DamageZoneTarget.ProjectilesOnly, 0, -1000, 5000, 2000, claw);
                }),
                Beast<DiamondBrain>("Crystal", Controller("Shatter"), b =>
                {
                    GameObject body = Shielded("Facet", 0, 0, 3);
                    // The spikes at (0, -2) sit one step below Scale B at (0, -1). Add reuses a
                    // BeastThorn if the barrier's object already has one.
                    Part<BeastBarrier>(body, "Spikes", 0, -2).gameObject.Add<BeastThorn>();
                    Part<BeastBreakable>(body, "Crystal", 0, 1, 2);
                    // This object is placed under root rather than rig, 500 units below the
                    // avatar's spawn point at (0, -700).
                    b.poisonSpawnPositions = new[] { Play.Build.Child(root, "Poison", 0, -1200).transform };
                    Zone("Shatter", DamageZoneTarget.AllEntities, 0, -1200, 5000, 1600, vitals[0]);
                }),
                Beast<FrogBrain>("Water", Controller("Tongue,Signal_CustomEvent=Croak"), b =>
                {
                    GameObject body = Bone("Body");
                    b.mainCore = Part<BeastCore>(body, "Belly", 0, 0, 3, true).GetComponent<Entity>();
                    b.limbs = new List<Entity> { Part<BeastScale>(body, "Leg A", 1, -1).GetComponent<Entity>(), Part<BeastScale>(body, "Leg B", -1, 0).GetComponent<Entity>() };
                    // Croaker and Tongue are bare Entity tiles: they carry no part, no health and
                    // no vital flag.
                    b.croakers = new List<Entity> { Tile(body, "Croaker", 0, 1) };
                    b.tongueTiles = new List<Tile> { Tile(body, "Tongue", 0, -1).GetComponent<Tile>() };
                    string[] corners = { "topLeft", "topRight", "bottomLeft", "bottomRight" };
                    for (int i = 0; i < 4; i++)
                    {
                        // Set writes FrogBrain fields by name, such as "topLeftTri", and throws
                        // ArgumentException if a name is missing. Even i goes left and i below 2
                        // goes up; for example, i = 3 gives bottomRight at (1500, -1000), with
                        // three sides.
                        b.Set(corners[i] + "Tri", Area(corners[i] + "Tri", i % 2 == 0 ? -1500 : 1500, i < 2 ? 1000 : -1000, 3));
                        // The quads follow the same corner pattern nearer the centre, at ±1000 by
                        // ±700, with the default four sides.
                        b.Set(corners[i] + "Quad", Area(corners[i] + "Quad", i % 2 == 0 ? -1000 : 1000, i < 2 ? 700 : -700));
                    }
                    Zone("Tongue", DamageZoneTarget.AvatarsAndProjectiles, 0, -1150, 1000, 1700, b.mainCore);
                }),
                Beast<GunTurtleBrain>("Fire", Controller("Aim,Shot"), b =>
                {
                    GameObject body = Bone("Body");
                    BeastCore core = Part<BeastCore>(body, "Body", 0, 0, 3, true);
                    // Passing the type makes Tile add a RedirectEntity in place of a plain Entity,
                    // which is then cast back.
                    var shell = (RedirectEntity)Tile(body, "Shell", 0, -1, typeof(RedirectEntity));
                    shell.targetEntity = core.GetComponent<Entity>();
                    // Reset tags a redirect under a bone, but finds no bone in an inactive prefab.
                    Editor(shell).tag = "BeastRedirect";
                    b.singleBulletSpawn = shell.transform;
                    Part<BeastScale>(body, "Scale A", -1, 0);
                    Part<BeastScale>(body, "Scale B", 1, -1);
                    // This covers every Tile under the body bone: the core, the shell and both
                    // scales.
                    foreach (Tile tile in body.GetComponentsInChildren<Tile>(true)) tile.isGrindableSurface = true;
                    // With target None and no attackers, this zone is still switched on between
                    // 0.2 s and 0.9 s by the looping "Aim,Shot" idle clip.
                    Zone("Aim", DamageZoneTarget.None, 0, -1000, 1000, 2000);
                    // The shell itself is the attacker. Zone's GetComponent<Entity> finds the
                    // RedirectEntity, which the cast in Tile requires to be an Entity.
                    Zone("Shot", DamageZoneTarget.AvatarsOnly, 0, -1000, 1000, 2000, shell);
                }),
                Beast<MiniBeastBrain>("Earth", Controller("Nip"), b =>
                {
                    root.Add<BeastGrowth>();
                    // A head at (0, 1) puts its scales at (-1, 1), (0, 0) and (1, 0). Scale B at
                    // (0, 0) is one step from the Tail at (0, -1), so the two bones' tiles are
                    // joined.
                    Shielded("Head", 0, 1, 2);
                    GameObject tail = Bone("Tail");
                    Part<BeastBarrier>(tail, "Tail Guard", 1, -1);
                    // The tail core has health 1 and is not vital, so it gets no health display;
                    // it is the Nip zone's only attacker.
                    Zone("Nip", DamageZoneTarget.AvatarsOnly, 0, -1000, 5000, 2000, Part<BeastCore>(tail, "Tail", 0, -1));
                }),
                Beast<RiggedBoarBrain>("Earth", Controller(null, "Impale Center=Impale", "Swipe Side+Turned Around=Swipe East", "Swipe Side=Swipe West", "Lunge Top+Turned Around=Lunge South", "Lunge Top=Lunge North"), b =>
                {
                    Shielded("Body", 0, 0, 3);
                    Zone("Impale", DamageZoneTarget.AvatarsOnly, 0, 0, 2500, 2000, vitals[0]);
                    // The idle is null, so this beast waits for its brain's triggers. "Swipe Side"
                    // plays Swipe West; the state that also requires the "Turned Around" bool
                    // plays Swipe East.
                    Zone("Swipe West", DamageZoneTarget.AvatarsOnly, -1250, 0, 2500, 4000, vitals[0]);
                    Zone("Swipe East", DamageZoneTarget.AvatarsOnly, 1250, 0, 2500, 4000, vitals[0]);
                    Zone("Lunge North", DamageZoneTarget.AvatarsOnly, 0, 1000, 5000, 2000, vitals[0]);
                    Zone("Lunge South", DamageZoneTarget.AvatarsOnly, 0, -1000, 5000, 2000, vitals[0]);
                }),
                Beast<RiggedFrogBrain>("Water", Controller(null, "Play Back Kick Animation=Back Kick"), b =>
                {
                    // Each of the three scales Shielded made under Body is handed to
                    // ItemContent.DropShards.
                    foreach (BeastScale scale in Shielded("Body", 0, 0, 3).GetComponentsInChildren<BeastScale>(true)) ItemContent.DropShards(scale.gameObject);
                    Zone("Back Kick", DamageZoneTarget.AvatarsOnly, 0, -1000, 5000, 2000, vitals[0]);
                }),
                Beast<RiggedSharkBrain>("Water", Controller(null, "Play Corner Bite=Corner Bite", "Play Center Snaps=Center Snaps", "Play Tail Strike=Tail Strike", "Play Cross Attack=Cross Attack", "Open Corner Bite=", "Open Tail Strike="), b =>
                {
                    // rig is replaced before any Bone or Zone call, so those calls parent under
                    // "Rig" and Zone's curve paths become "Rig/Corner Bite" and so on.
                    rig = Play.Build.Child(root, "Rig");
                    b.flipConstraint = root.Add<FlipConstraint>();
                    // The constraint sits on root but mirrors the rig's scale, so every bone, tile
                    // and zone under the rig flips together.
                    b.flipConstraint.data.constrainedObject = rig.transform;
                    (b.coreBody1, b.dorsalScale1) = Segment("Body 1", 0, 0);
                    (b.coreBody2, b.dorsalScale2) = Segment("Body 2", 1, 0);
                    (b.coreTail, b.tailScale1) = Segment("Tail", -1, 1);
                    // The segments sit at (0, 0), (1, 0) and (-1, 1), each with a scale one row
                    // below. The "Open" moves build states whose clips hold only the setup and
                    // resolve signals.
                    Zone("Corner Bite", DamageZoneTarget.AvatarsOnly, -1250, -1000, 2500, 2000, b.coreBody1);
                    Zone("Center Snaps", DamageZoneTarget.AvatarsOnly, 0, 0, 2500, 2000, b.coreBody2);
                    Zone("Tail Strike", DamageZoneTarget.AvatarsOnly, 1250, 1000, 2500, 2000, b.coreTail);
                    // With no attackers, this zone gets an empty attackingEntities list.
                    Zone("Cross Attack", DamageZoneTarget.AvatarsOnly, -1250, -1000, 2500, 2000);
                }),
                Beast<RoughDraftBrain>("Paper", Controller("Slam"), b =>
                {
                    Shielded("Body", 0, 0, 3);
                    // These are four-sided areas of radius 800 under root, 1800 units out to each
                    // side and 1400 up and down.
                    b.leftArea = Area("Left", -1800, 0);
                    b.rightArea = Area("Right", 1800, 0);
                    b.topArea = Area("Top", 0, 1400);
                    b.bottomArea = Area("Bottom", 0, -1400);
                    b.centerArea = Area("Center", 0, 0);
                    Zone("Slam", DamageZoneTarget.AvatarsOnly, 0, -1000, 5000, 2000, vitals[0]);
                }),
                Beast<SharkBrain>("Water", Controller("Chomp"), b =>
                {
                    GameObject body = Shielded("Fin", 0, 0, 2);
                    b.finCore = vitals[0];
                    // The tail core at (0, 1) is vital with health 2, so it becomes vitals[1] and
                    // gets a health display.
                    b.tailCore = Part<BeastCore>(body, "Tail", 0, 1, 2, true).GetComponent<Entity>();
                    // Shielded created Scale A, B and C in that order, so chomp gets A at (-1, 0),
                    // slash gets B at (0, -1) and swipe gets C at (1, -1).
                    List<Tile> tiles = body.GetComponentsInChildren<BeastScale>(true).Select(s => s.GetComponent<Tile>()).ToList();
                    (b.possibleChompTriggerTiles, b.possibleSlashTriggerTiles, b.possibleSwipeTriggerTiles) = (tiles.GetRange(0, 1), tiles.GetRange(1, 1), tiles.GetRange(2, 1));
                    (b.topTri, b.rightTri, b.bottomTri, b.leftTri) = (Area("Top", 0, 1200, 3), Area("Right", 1800, 0, 3), Area("Bottom", 0, -1200, 3), Area("Left", -1800, 0, 3));
                    Zone("Chomp", DamageZoneTarget.AvatarsOnly, 0, -1000, 2500, 2000, b.finCore);
                }),
            };
        }

        /// <summary>
        /// A beast prefab named as its brain without "Brain", registered addressable, and its
        /// identity (defense 2); parts adds the tiles and attacks under it. Tiles a hex step apart
        /// are adjacent.
        /// </summary>
        private static BeastIdentity Beast<T>(string element, RuntimeAnimatorController controller, Action<T> parts, int strength = 2) where T : BeastBrain
        {
            // Replace removes every "Brain", so GunTurtleBrain becomes "GunTurtle". This one name
            // serves the prefab, the addressable key and displayName.
            string name = typeof(T).Name.Replace("Brain", "");
            root = rig = Play.Build.Prefab(name);
            vitals = new List<Entity>();
            var beast = root.Add<Beast>();
            // The controller is assigned before the parts lambda runs, so the lambda's Zone calls
            // can find the clips that fire them.
            root.Add<Animator>().runtimeAnimatorController = controller;
            root.Add<BeastAppearance>(a =>
            {
                a.goldScaleMaterial = gold;
                a.scaleMaterials = new BeastTileMaterials { innerMaterial = scales };
                a.coreMaterials = new BeastTileMaterials { innerMaterial = cores };
                a.barrierMaterials = new BeastTileMaterials { innerMaterial = barriers };
            });
            // This is the avatar's only spawn point, south of every beast's tiles.
            root.Add<AvatarSpawnPoints>().points.Add(new Vector2(0f, -700f));
            // Add returns an existing brain if there is one; the lambda receives that brain to
            // fill in its fields.
            parts(root.Add<T>());
            // The list is assigned after the lambda, so it holds every vital core the lambda
            // added.
            beast.vitals = vitals;

            // Passing true includes inactive objects, and everything under the prefab root is
            // inactive.
            Tile[] tiles = root.GetComponentsInChildren<Tile>(true);
            var matrix = root.GetComponent<TileAdjacencyMatrix>();
            foreach (Tile a in tiles)
            {
                // For example, (0, 0) and (1, 0) sit at (0, 0) and (150, 86.6), 173.2 apart and
                // under 200, so they are linked; (2, -1) at (300, 0) is 300 away and is not. Each
                // pair is visited in both orders. World positions work because Child places every
                // ancestor at zero offset.
                foreach (Tile b in tiles.Where(b => b != a && Vector2.Distance(a.transform.position, b.transform.position) < 2f * TileRadius))
                {
                    matrix.AddAdjacency(a, b);
                }
            }
            Play.Build.Addressable(root);
            // The same asset is stored on the Beast component and returned into identities.
            return beast.identity = Play.Build.Asset<BeastIdentity>(name, i =>
            {
                i.displayName = name;
                i.element = element;
                // The reference uses the same name the prefab was registered under just above.
                i.battlePrefab = new AssetReferenceBeast(name);
                i.strength = strength;
                i.defense = 2;
            });
        }

        /// <summary>
        /// A bone with a vital core at (q, r) and three one-hit scales on its south side, towards
        /// the avatar's spawn point.
        /// </summary>
        private static GameObject Shielded(string name, int q, int r, int health)
        {
            // In axial terms the core sits at (q, r) and its three scales take the neighbours with
            // negative y.
            GameObject bone = Bone(name);
            Part<BeastCore>(bone, name, q, r, health, true);
            // Relative to the core, the scales sit at (-150, -86.6), (0, -173.2) and (150, -86.6),
            // all on the south side facing the spawn point.
            Part<BeastScale>(bone, name + " Scale A", q - 1, r);
            Part<BeastScale>(bone, name + " Scale B", q, r - 1);
            Part<BeastScale>(bone, name + " Scale C", q + 1, r - 1);
            return bone;
        }

        /// <summary>
        /// A bone with a vital core at (q, r) and a scale below it.
        /// </summary>
        private static (BeastCore, BeastScale) Segment(string name, int q, int r)
        {
            GameObject bone = Bone(name);
            // The core is vital with health 2, and its one scale sits 173.2 units below it.
            return (Part<BeastCore>(bone, name, q, r, 2, true), Part<BeastScale>(bone, name + " Scale", q, r - 1));
        }

        private static GameObject Bone(string name, params BeastBone[] linked)
        {
            // Bones are parented under rig, not root. The " Bone" suffix keeps a bone's name apart
            // from the core of the same name that Shielded puts in it.
            GameObject bone = Play.Build.Child(rig, name + " Bone");
            bone.Add<BeastBone>().linkedBones = linked.ToList();
            return bone;
        }

        /// <summary>
        /// A hex tile at axial (q, r) with its collider, inner and outer meshes and an Entity of
        /// the given kind.
        /// </summary>
        private static Entity Tile(GameObject parent, string name, int q, int r, Type entity = null)
        {
            // Axial to position: x = 150q and y = 173.2(r + q/2). For example, (1, -1) lands at
            // (150, -86.6).
            GameObject go = Play.Build.Child(parent, name, 1.5f * TileRadius * q, Mathf.Sqrt(3f) * TileRadius * (r + q / 2f));
            var shape = go.Add<TileShape_Polygon>(s => s.radius = TileRadius);
            // The collider is built after the radius is set, and the outlines below are read from
            // the same shape.
            shape.CreateCollider();
            go.Add<Tile>(t =>
            {
                t.innerTile = Play.Build.Child(go, "Inner").Add<MeshGenerator>(m => m.outline = shape.GetInnerOutline());
                t.outerTile = Play.Build.Child(go, "Outer").Add<MeshGenerator>(m => m.outline = shape.GetOuterOutline());
            });
            // AddComponent is used rather than Add, so a new component is always added. A type
            // that does not derive from Entity fails this cast.
            return (Entity)go.AddComponent(entity ?? typeof(Entity));
        }

        /// <summary>
        /// A part tile; breakables get their health, and those of more than one hit a display.
        /// </summary>
        private static T Part<T>(GameObject parent, string name, int q, int r, int health = 1, bool vital = false) where T : BeastPart
        {
            GameObject go = Tile(parent, name, q, r).gameObject;
            // Editor runs the part's Reset and then its OnValidate before the health is set below.
            T part = Editor(go.Add<T>());
            if (vital) vitals.Add(go.GetComponent<Entity>());
            if (part is BeastBreakable breakable)
            {
                breakable.baseHealth = health;
                // Scales and barriers with the default health of 1 get no display; health 2 or 3
                // adds a TextMeshPro child named with " HP".
                if (health > 1) breakable.healthDisplay = Play.Build.Child(go, name + " HP").Add<BeastHealthDisplay>(d => d.text = d.gameObject.Add<TextMeshPro>());
            }
            return part;
        }

        /// <summary>
        /// An attack zone: a box of w by h centred at (x, y), fired by the animator event of its
        /// name, live while its attackers are. It is inactive but in the clips that fire it, which
        /// switch it on with the setup signal and off with the resolve.
        /// </summary>
        private static void Zone(string name, DamageZoneTarget target, float x, float y, float w, float h, params Component[] attackers)
        {
            // Zones go under rig, so the RiggedShark's flip constraint mirrors them with the
            // tiles.
            GameObject go = Play.Build.Child(rig, name, x, y);
            go.Add<TileShape_Polygon>(s => s.sides = 4);
            go.Add<BoxCollider2D>(c => c.size = new Vector2(w, h));
            go.Add<MeshGenerator>();
            Editor(go.Add<BeastAttack>(a =>
            {
                a.damageTarget = target;
                a.attackingEntities = attackers.Select(e => e.GetComponent<Entity>()).ToList();
            }));
            // The zone starts off, and only the clip curves below switch it on.
            go.SetActive(false);
            float hold = float.PositiveInfinity;
            // Infinite tangents make the curve stepped: 0 until 0.2 s, 1 until 0.9 s, then 0
            // again, matching the Setup and Resolved signal times.
            var telegraph = new AnimationCurve(new Keyframe(0f, 0f, hold, hold), new Keyframe(0.2f, 1f, hold, hold), new Keyframe(0.9f, 0f, hold, hold));
            // Only clips holding an Attack event with exactly this name get the curve, so a
            // mismatched name leaves the zone inactive in every state.
            foreach (AnimatorState state in root.GetComponent<Animator>().runtimeAnimatorController.states.Where(s => s.clip.events.Any(e => e.functionName == Attack && e.stringParameter == name)))
            {
                // The path is relative to the animator on root: "Bite" for most beasts,
                // "Rig/Corner Bite" when rig is a child.
                state.clip.SetCurve(rig == root ? name : rig.name + "/" + name, typeof(GameObject), "m_IsActive", telegraph);
            }
        }

        private static TriggerArea Area(string name, float x, float y, int sides = 4)
        {
            GameObject go = Play.Build.Child(root, name + " Area", x, y);
            go.Add<TileShape_Polygon>(s => { s.sides = sides; s.radius = 800f; });
            return go.Add<TriggerArea>();
        }

        /// <summary>
        /// Runs the component's Reset and OnValidate, as the editor does when it is added.
        /// </summary>
        private static T Editor<T>(T component) where T : Component
        {
            foreach (string message in new[] { "Reset", "OnValidate" })
            {
                // Reset runs before OnValidate, and a component that declares neither method is
                // skipped by the null check.
                component.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
            }
            return component;
        }

        /// <summary>
        /// A controller whose "Idle" state plays the idle attacks turn after turn (a brain that
        /// sets no trigger), or waits; each move "Trigger[+Bool]=Attack,..." is a state entered
        /// from any state when its trigger (and bool) are set, which plays a turn with those
        /// attacks. "Stunned" sends Signal_StunnedSetup, then resolves the fading turn.
        /// </summary>
        private static RuntimeAnimatorController Controller(string idle, params string[] moves)
        {
            var controller = new RuntimeAnimatorController();
            // A null idle gives a looping clip with no events, so the beast waits. Otherwise the
            // idle plays a looping turn of its attacks; for example, "Bite" fires the Bite zone
            // every loop.
            controller.AddState("Idle", idle == null ? new AnimationClip { loop = true } : Clip(true, Setup, idle));
            // With an empty attack list, the stun clip holds only Signal_StunnedSetup at 0.2 s and
            // Signal_TurnResolved at 0.9 s.
            controller.AddState("Stunned", Clip(false, "Signal_StunnedSetup", "")).next = "Idle";
            controller.anyState.AddTransition("Stunned", ("Stunned", true));
            // Every move must contain "=", or move[1] is out of range. "Open Tail Strike=" yields
            // an empty attack list.
            foreach (string[] move in moves.Select(m => m.Split('=')))
            {
                controller.AddState(move[0], Clip(false, Setup, move[1])).next = "Idle";
                // "Swipe Side+Turned Around" becomes two conditions, ("Swipe Side", true) and
                // ("Turned Around", true), and the state keeps the full string as its name.
                controller.anyState.AddTransition(move[0], move[0].Split('+').Select(p => (p, true)).ToArray());
            }
            return controller;
        }

        /// <summary>
        /// A one-second turn: the first signal at 0.2 s, then from 0.5 s each attack or other event
        /// ("Function=Parameter") of the list, resolved at 0.9 s.
        /// </summary>
        private static AnimationClip Clip(bool loop, string first, string attacks)
        {
            var events = new List<AnimationEvent> { new AnimationEvent { time = 0.2f, functionName = first } };
            // For example, "Tongue,Signal_CustomEvent=Croak" gives Signal_TriggerAttack("Tongue")
            // at 0.5 s and Signal_CustomEvent("Croak") at 0.55 s. Appending "=" guarantees that
            // a[1] exists, and it is empty for plain attack names.
            events.AddRange(attacks.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(a => (a + "=").Split('=')).Select((a, i) => new AnimationEvent
            {
                time = 0.5f + 0.05f * i,
                functionName = a[1] == "" ? Attack : a[0],
                stringParameter = a[1] == "" ? a[0] : a[1],
            }));
            // The resolve signal at 0.9 s coincides with the moment the zone curves switch the
            // zones off.
            events.Add(new AnimationEvent { time = 0.9f, functionName = Resolved });
            return new AnimationClip { loop = loop, events = events.ToArray() };
        }
    }
}
