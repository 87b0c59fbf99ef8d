/*
 * Builds the whole battle scene in code. Every top-level object comes from Root, which creates it
 * inactive and records it in roots, so Load can add components and fill their fields through
 * Build.Add init callbacks and Build.Set before any component wakes. The UI helpers (UI, Rect,
 * Text, Button and Resource) place RectTransforms in canvas pixels. The larger builders reuse them
 * for beast stats, conditions, tile modifiers, weapon panels, ability popups, the choice screen
 * and the debug panel. Reusable pieces such as consumable slots, popups and button templates go
 * under Build's prefab root instead of the scene. Load ends with EditorContent.Load and then
 * activates the roots in creation order.
 */
using System.Collections.Generic;
using System.Linq;
using BeastBreaker;
using BeastBreaker.Arenas;
using BeastBreaker.Battle;
using BeastBreaker.Battle.Consumables;
using BeastBreaker.Battle.Essences;
using BeastBreaker.Battle.TileModifiers;
using BeastBreaker.Beasts;
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Data;
using BeastBreaker.DebugTools;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.StatusEffects;
using BeastBreaker.Player.Weapons;
using BeastBreaker.Resources;
using BeastBreaker.Shared;
using BeastBreaker.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Play
{
    /// <summary>
    /// The battle scene as the game's files expect it: managers, arena, camera, the fight UI with
    /// its five weapon panels, the choice screen, the debug tools, BattleSetup (the fight of the
    /// scene data) and TestSetup (the test screen, until scene data arrives). Objects are built
    /// inactive and wired first, then switched on together, as a loaded scene wakes up.
    /// </summary>
    public static class BattleScene
    {
        /// <summary>
        /// Holds the top-level objects that Root creates during the current Load; it is cleared at
        /// the start of Load and walked at its end to switch them all on.
        /// </summary>
        private static readonly List<GameObject> roots = new List<GameObject>();

        public static void Load()
        {
            roots.Clear();
            // GameManager is the first root, so its hierarchy is also the first one activated by
            // the loop at the end of Load.
            var gameManager = Root("GameManager").Add<GameManager>();
            Root("World").Add<World>();

            GameObject arenaObject = Root("Arena");
            // The init callback runs before Add returns, so the four wall colliders are assigned
            // while the arena is still inactive.
            var arena = arenaObject.Add<Arena>(a =>
            {
                a.topWall = Wall(arenaObject, "TopWall");
                a.bottomWall = Wall(arenaObject, "BottomWall");
                a.leftWall = Wall(arenaObject, "LeftWall");
                a.rightWall = Wall(arenaObject, "RightWall");
            });
            GameObject fightObject = Root("FightManager");
            // Both components share one object; the tracker is added first so the fight manager's
            // init callback can hand it over.
            var statTracker = fightObject.Add<BattleStatTracker>();
            var fightManager = fightObject.Add<FightManager>(f =>
            {
                f.arena = arena;
                f.battleStatTracker = statTracker;
            });

            GameObject cameraRig = Root("WorldCamera");
            GameObject cameraObject = Build.Child(cameraRig, "Main Camera");
            cameraObject.tag = "MainCamera";
            var camera = cameraObject.Add<Camera>();
            var worldCamera = cameraRig.Add<WorldCamera>(w =>
            {
                w.camera = camera;
                w.cameraDist = 5000f;
            });
            worldCamera.position = Vector3.zero;
            // The game manager gets the inner Camera component, not the WorldCamera rig that the
            // fight view controller receives later.
            gameManager.fightManager = fightManager;
            gameManager.worldCamera = camera;

            Root("EventSystem").Add<EventSystem>();

            GameObject canvas = Root("Canvas");
            // This is a 1920x1080 rect whose position is half its size (960, 540), so with a
            // centred pivot its lower-left corner sits at the origin.
            RectTransform canvasTransform = Rect(canvas, 960f, 540f, 1920f, 1080f);
            canvas.Add<Canvas>();
            GameObject fightViewObject = UI(canvas, "FightView", 0f, 0f, 1920f, 1080f);
            // Rect on the Playfield object returns the RectTransform that UI already added and,
            // with no width given, keeps its 1000x800 size.
            var fightView = fightViewObject.Add<FightView>(v => v.playfield = Rect(UI(fightViewObject, "Playfield", 0f, 0f, 1000f, 800f)));

            var conditionViews = UI(canvas, "BeastConditions", -860f, 300f, 200f, 300f);
            // The value is decremented before each use, so the first condition row sits at -50,
            // the next at -100 and so on: one 40-pixel row per enum value with a 10-pixel gap.
            float conditionY = 0f;
            foreach (BeastConditionType type in System.Enum.GetValues(typeof(BeastConditionType)))
            {
                ConditionView(conditionViews, type, conditionY -= 50f);
            }

            GameObject fightOverObject = UI(canvas, "FightOver", 0f, 0f, 800f, 200f);
            // Set writes these fields by name through reflection and throws ArgumentException when
            // FightOverView has no field of that name, so the strings must track the field names.
            // All three alerts share the same centred 800x200 spot.
            var fightOver = fightOverObject.Add<FightOverView>()
                .Set("diedAlertView", Alert(fightOverObject, "DiedAlert", "You died"))
                .Set("rampageAlertView", Alert(fightOverObject, "RampageAlert", "The beast fled on a rampage"))
                .Set("beastDefeated", Alert(fightOverObject, "DefeatedAlert", "Beast defeated"));

            GameObject flash = UI(canvas, "DamageFlash", 0f, 0f, 10f, 10f);
            // The group starts fully transparent with blocksRaycasts off, so the flash neither
            // shows nor stops clicks from reaching the UI beneath it.
            var flashGroup = flash.Add<CanvasGroup>(g =>
            {
                g.alpha = 0f;
                g.blocksRaycasts = false;
            });

            var fightViewController = canvas.Add<FightViewController>(c =>
            {
                c.view = fightView;
                c.beastView = BeastStats(canvas);
                c.fleeView = Resource(canvas, "Flee", -860f, 380f);
                // Rect here just returns the RectTransform that UI already gave the conditions
                // parent, and keeps its 200x300 size.
                c.beastConditionViewParent = Rect(conditionViews);
                c.beastTileModifiersView = TileModifiers(canvas);
                c.canvasTransform = canvasTransform;
                c.damageFlashGroup = flashGroup;
                c.worldCamera = worldCamera;
                c.fightManager = fightManager;
                c.fightOver = fightOver;
            });

            // Each panel gets four ability views, and the callback adds the weapon's own counter
            // at x 400, below the Health display at y 30. Dagger and Hammer pass their own view
            // types, which get extra widgets in AbilityView. The spellbook gets no extra counter.
            var sword = Panel<SwordViewController, PlayerAbilityView>(canvas, "Sword", 4, (p, x) => p.actionsDisplay = Resource(x, "Actions", 400f, 0f));
            var bow = Panel<BowViewController, PlayerAbilityView>(canvas, "Bow", 4, (p, x) => p.ammoDisplay = Resource(x, "Ammo", 400f, 0f));
            var dagger = Panel<DaggerViewController, DaggerAbilityView>(canvas, "Dagger", 4, (p, x) => p.chargePerTurnDisplay = Resource(x, "ChargePerTurn", 400f, 0f));
            var hammer = Panel<HammerViewController, HammerAbilityView>(canvas, "Hammer", 4, (p, x) => p.actionsDisplay = Resource(x, "Actions", 400f, 0f));
            var spellbook = Panel<SpellbookViewController, PlayerAbilityView>(canvas, "Spellbook", 4, (p, x) => { });

            // The choice screen is built inactive, so it stays hidden when the canvas is switched
            // on.
            ChoiceViewController choices = ChoiceScreen(canvas);

            // The debug panel is built under the prefab root, not in the scene; BattleDebugTools
            // only receives the reference to it.
            Root("DebugTools").Add<BattleDebugTools>().Set("viewControllerPrefab", DebugPanel());

            // BattleSetup and TestSetup get the same five panel controllers, so both setups drive
            // one shared set of panel UI objects.
            Root("BattleSetup").Add<BattleSetup>(s =>
            {
                s.avatarPrefab = new BeastBreaker.AssetManagement.AssetReferenceAvatar("Avatar");
                s.swordViewController = sword;
                s.bowViewController = bow;
                s.daggerViewController = dagger;
                s.hammerViewController = hammer;
                s.spellbookViewController = spellbook;
                s.explosiveEssence = Essence("Explosive");
                s.explosiveStrongEssence = Essence("ExplosiveStrong");
                s.acidEssence = Essence("Acid");
                s.acidStrongEssence = Essence("AcidStrong");
                s.poisonEssence = Essence("Poison");
                s.poisonStrongEssence = Essence("PoisonStrong");
            });

            Root("TestSetup").Add<TestSetup>(s =>
            {
                s.avatarPrefab = new BeastBreaker.AssetManagement.AssetReferenceAvatar("Avatar");
                // Take(1) keeps only the first beast identity; with no identities the array is
                // empty.
                s.possibleBeasts = BeastContent.identities.Take(1).ToArray();
                // These empty arrays give the test beast no condition strengths or weaknesses.
                s.strongVsConditions = new BeastConditionType[0];
                s.weakVsConditions = new BeastConditionType[0];
                s.essencePrefab = ItemContent.testEssence;
                s.consumables = ItemContent.consumables;
                s.equipment = SwordContent.equipment;
                s.choiceViewController = choices;
                s.swordViewController = sword;
                s.bowViewController = bow;
                s.daggerViewController = dagger;
                s.hammerViewController = hammer;
                s.spellbookViewController = spellbook;
            });

            // This call comes while every root is still inactive, so its work on the arena happens
            // before any root component wakes.
            EditorContent.Load(arena);
            // Roots are activated in creation order, GameManager first and TestSetup last. Each
            // root's Awake and OnEnable run as its own SetActive(true) call returns, so a root
            // woken earlier can't rely on later roots having woken. Objects under Build's prefab
            // root stay inactive, since that root is never switched on here.
            foreach (GameObject root in roots)
            {
                root.SetActive(true);
            }
        }

        /// <summary>
        /// The object is created inactive so components added to it get no Awake or OnEnable until
        /// the final loop in Load; adding it to roots is what lets that loop find it.
        /// </summary>
        private static GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            roots.Add(go);
            return go;
        }

        /// <summary>
        /// Wall colliders go on the Wall layer and carry the Arena tag; only the collider is
        /// returned, since that is what the Arena fields hold.
        /// </summary>
        private static BoxCollider2D Wall(GameObject arena, string name)
        {
            GameObject wall = Build.Child(arena, name);
            wall.layer = (int)GameLayer.Wall;
            wall.tag = "Arena";
            return wall.Add<BoxCollider2D>();
        }

        private static BeastBreaker.AssetManagement.AssetReferenceEssence Essence(string key)
        {
            return new BeastBreaker.AssetManagement.AssetReferenceEssence(key);
        }

        /// <summary>
        /// A UI element: a RectTransform of the given size, placed in canvas pixels from its
        /// parent's centre.
        /// </summary>
        public static GameObject UI(GameObject parent, string name, float x, float y, float width, float height)
        {
            GameObject go = Build.Child(parent, name, x, y);
            go.Add<RectTransform>().sizeDelta = new Vector2(width, height);
            return go;
        }

        private static RectTransform Rect(GameObject go, float x = 0f, float y = 0f, float width = 0f, float height = 0f)
        {
            // Add returns the existing RectTransform when UI already created one, so no second
            // component is added.
            RectTransform rect = go.Add<RectTransform>();
            // A width of 0, the default, means only fetch or add the RectTransform and leave its
            // position and size alone. For example, Rect(conditionViews) returns the existing
            // 200x300 rect unchanged.
            if (width > 0f)
            {
                rect.localPosition = new Vector3(x, y, 0f);
                rect.sizeDelta = new Vector2(width, height);
            }
            return rect;
        }

        public static TMP_Text Text(GameObject parent, string name, float x, float y, string text = "")
        {
            // Every label is 160x30, whatever its text.
            var label = UI(parent, name, x, y, 160f, 30f).Add<TextMeshProUGUI>();
            label.text = text;
            // Labels take no pointer hits, so they never block the button, view or tooltip under
            // them; HoverText turns this back on for its link text.
            label.raycastTarget = false;
            return label;
        }

        public static Button Button(GameObject parent, string name, string label, float x, float y)
        {
            GameObject go = UI(parent, name, x, y, 120f, 40f);
            // The Image is the button's only graphic that can receive pointer hits, because its
            // label has raycastTarget off.
            go.Add<Image>();
            Text(go, name + "Label", 0f, 0f, label);
            return go.Add<Button>();
        }

        public static ResourceView Resource(GameObject parent, string name, float x, float y)
        {
            GameObject go = UI(parent, name, x, y, 100f, 30f);
            // The view shows its number through a child label named after the resource with a
            // Value suffix.
            return go.Add<ResourceView>(v => v.text = Text(go, name + "Value", 0f, 0f));
        }

        private static BeastStatsView BeastStats(GameObject canvas)
        {
            // The stats block is placed 860 right of and 400 above the canvas centre; its six
            // labels step down 30 pixels at a time, from y 80 to y -70.
            GameObject go = UI(canvas, "BeastStats", 860f, 400f, 200f, 200f);
            return go.Add<BeastStatsView>(v =>
            {
                v.nameText = Text(go, "BeastName", 0f, 80f);
                v.elementText = Text(go, "BeastElement", 0f, 50f);
                v.levelText = Text(go, "BeastLevel", 0f, 20f);
                v.strengthText = Text(go, "BeastStrength", 0f, -10f);
                v.defenseText = Text(go, "BeastDefense", 0f, -40f);
                v.aggroText = Text(go, "BeastAggro", 0f, -70f);
            });
        }

        private static void ConditionView(GameObject parent, BeastConditionType type, float y)
        {
            // The row's name and both display strings come from the enum value's name.
            GameObject go = UI(parent, type + "Condition", 0f, y, 200f, 40f);
            go.Add<Animator>();
            go.Add<BeastConditionView>(v =>
            {
                v.conditionType = type;
                v.normalString = type.ToString();
                v.activeString = type + " active";
                v.textField = Text(go, type + "Buildup", 40f, 0f);
                v.subtextField = Text(go, type + "Text", -40f, 0f);
                v.icon = UI(go, "Icon", -80f, 0f, 30f, 30f).Add<Image>();
                // The bar and the Percent rect below overlap on the same 160x6 strip, 15 pixels
                // below the row's centre.
                v.bar = UI(go, "Bar", 0f, -15f, 160f, 6f).Add<Image>();
                v.glow = UI(go, "Glow", 0f, 0f, 200f, 40f).Add<Image>();
                v.percentBar = Rect(UI(go, "Percent", 0f, -15f, 160f, 6f));
                v.alertView = Alert(go, type + "Alert", type.ToString());
            });
            // Passing true also reaches Images under inactive children, so no part of a condition
            // row catches the pointer.
            foreach (Image image in go.GetComponentsInChildren<Image>(true))
            {
                image.raycastTarget = false;
            }
        }

        private static TextAlertView Alert(GameObject parent, string name, string text)
        {
            // Every alert is 800x200 and centred on its parent.
            GameObject go = UI(parent, name, 0f, 0f, 800f, 200f);
            var alert = go.Add<TextAlertView>(a =>
            {
                a.textField = Text(go, name + "Text", 0f, 0f, text);
                // sizeCurve rises linearly from 0 to 1 with slope 1 at both ends, while alphaCurve
                // holds 1 throughout, so only the size varies over animTime.
                a.sizeCurve = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
                a.alphaCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
                a.awaitTime = 0.5f;
                a.animTime = 0.5f;
            });
            // The alert is deactivated after wiring, so it starts hidden whatever the state of its
            // parent.
            go.SetActive(false);
            return alert;
        }

        private static TileModifierListView TileModifiers(GameObject canvas)
        {
            GameObject list = UI(canvas, "TileModifiers", 860f, 200f, 200f, 100f);
            var views = new List<TileModifierView>();
            // This finds only TileModifier prefabs built before this call; with none, the list
            // view gets an empty array. Every row view starts at the list's centre.
            foreach (TileModifier modifier in Build.Prefabs<TileModifier>())
            {
                GameObject go = UI(list, modifier.name + "View", 0f, 0f, 160f, 30f);
                go.Add<Image>();
                // The tooltip sits 200 pixels left of its row, shows the modifier's name and
                // starts hidden.
                GameObject tooltip = UI(go, "Tooltip", -200f, 0f, 200f, 80f);
                Text(tooltip, modifier.name + "Tooltip", 0f, 0f, modifier.name);
                tooltip.SetActive(false);
                views.Add(go.Add<TileModifierView>().Set("tileModifierPrefab", modifier).Set("tooltip", tooltip));
            }
            return list.Add<TileModifierListView>().Set("modifierViews", views.ToArray());
        }

        /// <summary>
        /// A weapon panel along the bottom of the screen: ability views with hotkeys, end-turn
        /// button, resources, essence, consumables and status effects.
        /// </summary>
        private static T Panel<T, TView>(GameObject canvas, string weapon, int viewCount, System.Action<T, GameObject> wireWeapon)
            where T : WeaponViewController
            where TView : PlayerAbilityView
        {
            // The panel is 120 high and centred 480 below the centre of the 1080-high canvas, so
            // its bottom edge meets the canvas bottom.
            GameObject panel = UI(canvas, weapon + "Panel", 0f, -480f, 1920f, 120f);
            var views = new List<PlayerAbilityView>();
            for (int i = 0; i < viewCount; i++)
            {
                // Views sit at x = -700 + 170i, which gives -700, -530, -360 and -190 for four
                // views, each 160 wide with 10-pixel gaps. Their names count from 1, for example
                // SwordAbility1.
                views.Add(AbilityView<TView>(panel, $"{weapon}Ability{i + 1}", -700f + i * 170f));
            }
            GameObject essence = UI(panel, "Essence", 300f, 30f, 160f, 30f);
            GameObject essenceTooltip = UI(essence, "EssenceTooltip", 0f, 120f, 300f, 100f);
            var essenceView = essence.Add<EssenceView>()
                .Set("label", Text(essence, weapon + "EssenceLabel", 0f, 0f))
                .Set("tooltipView", essenceTooltip.Add<EssenceTooltipView>()
                    .Set("nameText", Text(essenceTooltip, "EssenceName", 0f, 20f))
                    .Set("descriptionText", Text(essenceTooltip, "EssenceDescription", 0f, -20f)));
            essence.Add<Image>();

            GameObject consumables = UI(panel, "Consumables", 600f, 30f, 300f, 40f);
            // The slot is a prefab under Build's inactive root, and the PrefabPool below is handed
            // it as its template rather than a scene object.
            GameObject slot = Build.Prefab("ConsumableSlot");
            slot.Add<RectTransform>().sizeDelta = new Vector2(60f, 40f);
            slot.Add<Image>();
            slot.Add<ConsumableSlotView>()
                .Set("icon", UI(slot, "Icon", 0f, 0f, 30f, 30f).Add<Image>())
                .Set("usesView", Resource(slot, "Uses", 0f, -20f))
                .Set("button", slot.Add<Button>());
            GameObject consumableTooltip = UI(consumables, "ConsumableTooltip", 0f, 120f, 300f, 100f);
            consumables.Add<ConsumablesView>()
                .Set("slotPool", consumables.Add<PrefabPool>(p => p.prefab = slot))
                .Set("tooltipView", consumableTooltip.Add<ConsumableTooltipView>()
                    .Set("nameText", Text(consumableTooltip, "ConsumableName", 0f, 30f))
                    .Set("rangeText", Text(consumableTooltip, "ConsumableRange", 0f, 0f))
                    .Set("effectText", Text(consumableTooltip, "ConsumableEffect", 0f, -30f)));

            GameObject statusList = UI(panel, "StatusEffects", 800f, 30f, 200f, 40f);
            // This follows the same pattern as the consumable slot: a template for the status
            // effect list's pool, each with an icon and a stack count.
            GameObject statusView = Build.Prefab("StatusEffectView");
            statusView.Add<RectTransform>().sizeDelta = new Vector2(40f, 40f);
            statusView.Add<StatusEffectView>()
                .Set("icon", UI(statusView, "Icon", 0f, 0f, 30f, 30f).Add<Image>())
                .Set("valueView", Resource(statusView, "Stacks", 0f, -20f));
            var statusEffects = statusList.Add<StatusEffectListView>().Set("viewPool", statusList.Add<PrefabPool>(p => p.prefab = statusView));

            // Public fields are set in the init callback. The displays below are assigned with Set
            // by name, which reaches fields the callback can't and throws if a name is wrong.
            var controller = panel.Add<T>(c =>
            {
                c.abilityViews = views;
                c.endTurnButton = Button(panel, weapon + "EndTurn", "End Turn", 860f, 30f);
                c.canvasGroup = panel.Add<CanvasGroup>();
                c.essenceView = essenceView;
                // The ConsumablesView added above is fetched back here, because the result of that
                // Set chain was not kept.
                c.consumablesView = consumables.GetComponent<ConsumablesView>();
            });
            controller.Set("healthDisplay", Resource(panel, "Health", 400f, 30f))
                .Set("blockDisplay", Resource(panel, "Block", 500f, 30f))
                .Set("chargeDisplay", Resource(panel, "Charge", 500f, 0f))
                .Set("statusEffectListView", statusEffects);
            // The weapon-specific callback runs after the shared wiring and gets the panel object,
            // so it can add children to it.
            wireWeapon(controller, panel);
            // Every panel starts hidden, and all five occupy the same spot along the bottom of the
            // screen.
            panel.SetActive(false);
            return controller;
        }

        private static PlayerAbilityView AbilityView<TView>(GameObject panel, string name, float x) where TView : PlayerAbilityView
        {
            GameObject go = UI(panel, name, x, 0f, 160f, 100f);
            // A canvas of its own (as for sorting), so the detail popup becomes the view's child
            // and the pointer stays on the view while it moves onto the popup's links.
            go.Add<Canvas>();
            // The cost container and the dark overlay are created before the view so the init
            // callback can assign them; the overlay covers the whole 160x100 view.
            GameObject costContainer = UI(go, "Cost", 60f, 40f, 40f, 20f);
            GameObject dark = UI(go, "Dark", 0f, 0f, 160f, 100f);
            var view = go.Add<TView>(v =>
            {
                v.background = go.Add<Image>();
                v.icon = UI(go, "Icon", -60f, 0f, 30f, 30f).Add<Image>();
                v.button = go.Add<Button>();
                v.animator = go.Add<Animator>();
                v.costView = Resource(costContainer, name + "Cost", 0f, 0f);
                v.costContainer = costContainer;
                v.darkOverlay = dark;
                v.textOverlay = Text(go, name + "Overlay", 0f, 0f);
                v.stepCountField = Text(go, name + "Steps", 0f, -30f);
                // Every ability view gets the same cached detail popup prefab.
                v.popupPrefab = AbilityDetailPopup();
                v.hoverAttachPoint = Build.Child(go, "HoverAttach", 0f, 60f).transform;
                v.nameField = Text(go, name + "Name", 0f, 20f);
                v.keyHint = Text(go, name + "Key", -60f, 30f);
            });
            // Subtype widgets are added after Add, since the init callback only uses
            // PlayerAbilityView members; both widgets sit 60 right of and 40 below the view's
            // centre.
            if (view is DaggerAbilityView daggerView)
            {
                daggerView.countContainer = UI(go, "Count", 60f, -40f, 40f, 20f);
                daggerView.countView = Resource(daggerView.countContainer, name + "Count", 0f, 0f);
            }
            if (view is HammerAbilityView hammerView)
            {
                hammerView.comboView = Resource(go, name + "Combo", 60f, -40f);
            }
            return view;
        }

        /// <summary>
        /// This field is static, so it outlives each Load call; the test in AbilityDetailPopup
        /// treats a destroyed object as missing and builds a new one.
        /// </summary>
        private static PlayerAbilityDetailView abilityDetailPopup;

        private static PlayerAbilityDetailView AbilityDetailPopup()
        {
            // AbilityLinkDetail is built first with no link popup, so its links open itself;
            // AbilityDetail then opens AbilityLinkDetail. Hovering a link in AbilityDetail shows
            // AbilityLinkDetail, and any deeper link shows AbilityLinkDetail again.
            return abilityDetailPopup ? abilityDetailPopup : abilityDetailPopup = AbilityDetailPopup("AbilityDetail", AbilityDetailPopup("AbilityLinkDetail", null));
        }

        /// <summary>
        /// The hover popup of an ability: its name, descriptions with their links, and duration;
        /// a link opens linkPopup (or a copy of this popup itself when null).
        /// </summary>
        private static PlayerAbilityDetailView AbilityDetailPopup(string name, PlayerAbilityDetailView linkPopup)
        {
            GameObject go = Build.Prefab(name);
            go.Add<RectTransform>().sizeDelta = new Vector2(300f, 200f);
            go.Add<HoverPopup>();
            return go.Add<PlayerAbilityDetailView>(v =>
            {
                v.title = Text(go, "AbilityTitle", 0f, 80f);
                v.titleBG = UI(go, "TitleBG", 0f, 80f, 300f, 30f).Add<Image>();
                v.effectContainer = UI(go, "Effect", 0f, 20f, 300f, 60f);
                // The effect and impact descriptions are HoverText labels, so their links respond
                // to the pointer.
                v.effectDescription = HoverText(v.effectContainer, "AbilityEffect");
                v.movementContainer = UI(go, "Movement", 0f, -40f, 300f, 60f);
                v.durationText = Text(v.movementContainer, "AbilityDuration", 0f, 20f);
                v.impactDescription = HoverText(v.movementContainer, "AbilityImpact");
                // The attach points sit on the right edge and the top edge of the 300x200 popup,
                // 150 right of and 100 above its centre.
                v.hoverAttachPointRight = Build.Child(go, "AttachRight", 150f, 0f).transform;
                v.hoverAttachPointTop = Build.Child(go, "AttachTop", 0f, 100f).transform;
                v.abilityPopupPrefab = linkPopup ?? v;
            });
        }

        private static HoverText HoverText(GameObject parent, string name)
        {
            TMP_Text text = Text(parent, name, 0f, 0f);
            // Turning this back on overrides the default set by Text, so the pointer can reach
            // links in this label.
            text.raycastTarget = true;
            // The cast holds because Text always adds a TextMeshProUGUI.
            return text.gameObject.Add<HoverText>(h => h.textField = (TextMeshProUGUI)text);
        }

        private static ChoiceViewController ChoiceScreen(GameObject canvas)
        {
            GameObject screen = UI(canvas, "ChoiceScreen", 0f, 0f, 600f, 400f);
            var choices = screen.Add<ChoiceViewController>(c =>
            {
                c.titleText = Text(screen, "ChoiceTitle", 0f, 150f);
                c.buttonContainer = UI(screen, "ChoiceButtons", 0f, 0f, 600f, 300f).transform;
                // The button template is built under the prefab root, not inside the screen.
                c.buttonPrefab = ButtonPrefab("ChoiceButton");
            });
            screen.SetActive(false);
            return choices;
        }

        private static Button ButtonPrefab(string name)
        {
            // The template button is made as a child of a holder prefab named with an added s, for
            // example ChoiceButton under ChoiceButtons, and it has an empty label.
            return Button(Build.Prefab(name + "s"), name, "", 0f, 0f);
        }

        /// <summary>
        /// The debug tool panel: a button per tool, a value popup with an input field and an OK
        /// button, and a choice popup.
        /// </summary>
        private static DebugToolViewController DebugPanel()
        {
            GameObject panel = Build.Prefab("DebugToolPanel");
            // The panel gets the same full-screen 1920x1080 rect as the scene canvas and a Canvas
            // of its own.
            Rect(panel, 960f, 540f, 1920f, 1080f);
            panel.Add<Canvas>();
            // The value popup and the choice popup share the spot 300 right of centre, while the
            // column of tool buttons sits 300 left of centre.
            GameObject valuePopup = UI(panel, "ValuePopup", 300f, 0f, 200f, 100f);
            GameObject input = UI(valuePopup, "ValueInput", 0f, 20f, 160f, 30f);
            input.Add<Image>();
            GameObject choicePopup = UI(panel, "ChoicePopup", 300f, 0f, 200f, 300f);
            return panel.Add<DebugToolViewController>(d =>
            {
                d.buttonPrefab = ButtonPrefab("DebugButton");
                d.toolContainer = UI(panel, "Tools", -300f, 0f, 200f, 600f).transform;
                d.valuePopup = valuePopup;
                // The input field goes on the 160x30 object that has the Image, 40 pixels above
                // the OK button.
                d.valueInput = input.Add<TMP_InputField>();
                d.valueConfirmButton = Button(valuePopup, "OK", "OK", 0f, -20f);
                d.choicePopup = choicePopup;
                d.choiceContainer = choicePopup.transform;
            });
        }
    }
}
