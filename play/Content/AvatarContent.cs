using BeastBreaker;
using BeastBreaker.Effects;
using BeastBreaker.Pickups;
using BeastBreaker.Player;
using TMPro;
using UnityEngine;
using Avatar = BeastBreaker.Player.Avatar;

namespace Play
{
    /// <summary>
    /// The avatar prefab (addressable "Avatar") with its aim view, animator and footprints, and the
    /// camera shake its hits and the weapons' Shake effects use.
    /// </summary>
    public static class AvatarContent
    {
        private static readonly string[] Triggers = { "Idle", "Run", "Crawl", "StopCrawl", "Die", "StopSide", "StopUp", "StopDown" };

        public static ShakeDefinition shake;
        /// <summary>The aim preview every projectile needs, the avatar's and spawned ones.</summary>
        public static AimView aimView;

        public static void Build()
        {
            shake = Play.Build.Asset<ShakeDefinition>("Hit Shake");
            GameObject go = Play.Build.Prefab("Avatar");
            go.Add<Entity>(e => e.team = EntityTeam.PLAYERS);
            go.Add<Projectile>(p => p.aimViewPrefab = aimView = AimViewPrefab());
            go.Add<Avatar>(a => a.damageShake = a.blockedShake = shake);
            go.Add<PickupCollector>(c => c.pickupMask = 1 << (int)ItemContent.PickupLayer);
            go.Add<Animator>().runtimeAnimatorController = Controller();
            GameObject root1 = Play.Build.Child(go, "Root1"), root2 = Play.Build.Child(root1, "Root2");
            GameObject aim = Play.Build.Child(root2, "AimBone");
            go.Add<AvatarView>(v =>
            {
                v.root1 = root1.transform;
                v.root2 = root2.transform;
                v.lookBone = Play.Build.Child(root2, "LookBone").transform;
                v.aimBone = aim.transform;
                v.emptyHandGameObject = Play.Build.Child(aim, "EmptyHand");
                v.fullHandGameObject = Play.Build.Child(aim, "FullHand");
                v.stepPlacement1 = Play.Build.Child(go, "Step1", -20f, -40f).transform;
                v.stepPlacement2 = Play.Build.Child(go, "Step2", 20f, -40f).transform;
                v.stepEffectPrefab = Play.Build.Prefab("Step").Add<StepEffect>(s => s.stepSprite = s.gameObject.Add<SpriteRenderer>());
            });
            Play.Build.Addressable(go);
        }

        /// <summary>
        /// Idle first; each trigger enters its state from any state, and the stop poses go back
        /// to Idle when their clip ends.
        /// </summary>
        private static RuntimeAnimatorController Controller()
        {
            var controller = new RuntimeAnimatorController { name = "Avatar" };
            foreach (string trigger in Triggers)
            {
                AnimatorState state = controller.AddState(trigger, new AnimationClip { name = trigger, length = 0.3f, loop = trigger is "Idle" or "Run" or "Crawl" or "Die" });
                state.next = "Idle";
                controller.anyState.AddTransition(trigger, (trigger, true));
            }
            return controller;
        }

        /// <summary>
        /// The aim preview: pooled lines, bounce arrow, no-move marker and the "+N" steps left.
        /// Its required AreaOfEffect has no collider, so it stays off.
        /// </summary>
        private static AimView AimViewPrefab()
        {
            GameObject line = Play.Build.Prefab("AimLine");
            line.Add<LineRenderer>();
            line.Add<AimLine>();
            GameObject go = Play.Build.Prefab("AimView");
            return go.Add<AimView>(v =>
            {
                v.GetComponent<AreaOfEffect>().enabled = false;
                v.remainderLine = Play.Build.Child(go, "Remainder").Add<LineRenderer>();
                v.arrow = Play.Build.Child(go, "Arrow");
                v.noMoveDisplay = Play.Build.Child(go, "NoMove");
                v.solidMaterial = new Material((Shader)null) { name = "Solid" };
                v.dottedMaterial = new Material((Shader)null) { name = "Dotted" };
                v.remainingField = Play.Build.Child(go, "Remaining").Add<TextMeshPro>();
                v.linePool = Play.Build.Child(go, "Lines").Add<PrefabPool>(p => p.prefab = line);
            });
        }
    }
}
