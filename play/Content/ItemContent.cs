/*
 * Builds the shared battle prefabs and assets in one pass and exposes them as static fields for
 * the weapon content classes. Build creates the areas of effect, sparks, pickups and the dagger
 * before anything that refers to them. Projectile reads AvatarContent.aimView, so that must
 * already exist. The public builders form the chain the weapon files follow: Shot describes the
 * projectile, Ability makes the prefab and its AbilityData, On adds an event child, Do adds an
 * effect child gated by conditions under that event, and Equipment collects the AbilityData of
 * several abilities.
 */
using System;
using System.Collections.Generic;
using BeastBreaker;
using BeastBreaker.Battle;
using BeastBreaker.Battle.Consumables;
using BeastBreaker.Battle.Essences;
using BeastBreaker.Battle.TileModifiers;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using BeastBreaker.Pickups;
using BeastBreaker.Player;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.Ability.Effects;
using BeastBreaker.Player.Ability.Events;
using BeastBreaker.Player.StatusEffects;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Vo;

namespace Play
{
    /// <summary>
    /// Essences, consumables, player status effects, the cracked tile modifier, pickups and areas
    /// of effect; also the builders the weapon content makes its abilities with.
    /// </summary>
    public static class ItemContent
    {
        /// <summary>Pickups lie on this layer; the avatar's pickupMask must hold it.</summary>
        public const GameLayer PickupLayer = GameLayer.AvatarAttack;

        public static Essence testEssence;
        public static ConsumableData[] consumables;
        /// <summary>The player status effect prefabs by the debug tool's names.</summary>
        public static Dictionary<string, StatusEffect> statusEffects;
        public static CrackedModifier cracked;
        public static GameObject shardPickup;
        /// <summary>The thrown dagger: a projectile that is picked up again where it lies.</summary>
        public static Projectile dagger;
        public static GameObject sparks;
        /// <summary>A one-shot blast, an aura that reports while it moves, and the trigon.</summary>
        public static AreaOfEffect blast, aura, trigon;

        /// <summary>
        /// Each type here becomes one status prefab in Build. Its class name with "Status" removed
        /// serves as the prefab name, display name, sound path and dictionary key.
        /// </summary>
        private static readonly Type[] StatusTypes =
        {
            typeof(ConcentrationStatus), typeof(HardenedStatus), typeof(IncreaseHasteStatus), typeof(IncreaseLaunchStatus),
            typeof(IncreaseStrengthStatus), typeof(VigorStatus), typeof(InvulnerableStatus), typeof(ParryStatus),
            typeof(ProtectionStatus), typeof(RetaliateStatus), typeof(RiposteStatus),
        };

        public static void Build()
        {
            // The blast is one-shot with radius 150, and the aura stays active with radius 80.
            // Both use the DamageBall layer and the beast layer mask that Area sets.
            blast = Aoe("AreaOfEffect", 150f, true);
            aura = Aoe("Aura", 80f, false);
            GameObject tri = Play.Build.Prefab("TrigonAreaOfEffect");
            tri.layer = (int)GameLayer.DamageBall;
            var poly = tri.Add<PolygonCollider2D>();
            // The trigon's polygon collider gets no points here. It is handed to
            // TrigonAreaOfEffect together with a MeshGenerator.
            trigon = tri.Add<AreaOfEffect>(a => Area(a, poly, true));
            tri.Add<TrigonAreaOfEffect>(t => { t.polyCollider = poly; t.meshGenerator = tri.Add<MeshGenerator>(); });

            sparks = Play.Build.Prefab("Sparks");
            sparks.Add<SelfDestruct>(s => s.selfDestructTime = 0.5f);

            shardPickup = Pickup<ShardPickup>("ShardPickup");
            Play.Build.Child(shardPickup, "Sprite").Add<SpriteRenderer>();
            dagger = Projectile("Dagger", 15f);
            // The dagger projectile doubles as a pickup that gives 5 charge when collected, which
            // is why projectiles lie on the pickup layer.
            dagger.gameObject.Add<DaggerPickup>(p => p.chargeBonusOnPickup = 5);

            GameObject crackedPrefab = Play.Build.Prefab("CrackedModifier");
            cracked = crackedPrefab.Add<CrackedModifier>().Set("bonusDamage", 1).Set("meshGenerator", crackedPrefab.Add<MeshGenerator>());

            var acid = Effect<AcidEssenceEffect>("AcidEssenceEffect", e => e.Set("damage", 1));
            var poison = Effect<PoisonEssenceEffect>("PoisonEssenceEffect", e => e.Set("turnDuration", 2));
            var poisonStrong = Effect<PoisonEssenceEffect>("PoisonEssenceEffectStrong", e => e.Set("turnDuration", 4));
            testEssence = Essence<ExplosiveEssence>("Explosive", "Each ability use sets off one blast that deals 1.", e => e.Set("aoePrefab", blast).Set("damage", 1));
            Essence<ExplosiveEssence>("ExplosiveStrong", "Each ability use sets off one blast that deals 3.", e => e.Set("aoePrefab", blast).Set("damage", 3));
            Essence<AcidEssence>("Acid", "Hit scales spread acid to the scales next to them.", e => e.Set("effectPrefab", acid));
            Essence<AcidEssence>("AcidStrong", "Hit scales spread acid two scales wide.", e => e.Set("effectPrefab", acid).Set("range", 2));
            Essence<PoisonEssence>("Poison", "Broken parts cannot regrow next turn.", e => e.Set("effectPrefab", poison));
            Essence<PoisonEssence>("PoisonStrong", "Broken parts cannot regrow for two turns.", e => e.Set("effectPrefab", poisonStrong));

            statusEffects = new Dictionary<string, StatusEffect>();
            foreach (Type type in StatusTypes)
            {
                // For example, IncreaseHasteStatus becomes IncreaseHaste and ConcentrationStatus
                // becomes Concentration.
                string name = type.Name.Replace("Status", "");
                var status = (StatusEffect)Play.Build.Prefab(name).AddComponent(type);
                status.displayName = name;
                status.triggerSound = "event:/Status/" + name;
                // Two of the eleven types, Invulnerable and Retaliate, reset on a duplicate, and
                // the other nine add to the existing effect.
                status.duplicateBehavior = type == typeof(InvulnerableStatus) || type == typeof(RetaliateStatus) ? StatusEffect.DuplicateBehavior.Reset : StatusEffect.DuplicateBehavior.Add;
                Addressables.Register($"Assets/Battle/PlayerStatusEffects/{name}.prefab", status.gameObject);
                // The dictionary is replaced on each Build, so entries never carry over from an
                // earlier call.
                statusEffects[name] = status;
            }

            var bomb = Ability<ConsumableAbility>("Bomb", "Thrown 4 steps; bursts where it stops for 2 damage.", 0, AbilityMovementType.Projectile,
                Shot(Projectile("BombShot", 10f), 4, false, new AoeData(blast, AoeBehavior.EndOfMove)));
            Do<DamageEffect>(On<ProjectileAoeOverlapEvent>(bomb), d => d.baseDamage = 2);
            var lure = Ability<ConsumableAbility>("Lure", "The beast stays 2 turns longer.", 0, AbilityMovementType.None, Shot(null, 0, false));
            Do<IncreaseRampageCounter>(On<AbilityStartEvent>(lure), r => r.amount = 2);
            consumables = new[] { Consumable(bomb, 2), Consumable(lure, 1) };
        }

        /// <summary>
        /// A PickupDropper on a part (with its Entity) that scatters one or two shards when it dies.
        /// </summary>
        public static PickupDropper DropShards(GameObject part)
        {
            return part.Add<PickupDropper>(d => { d.prefab = shardPickup; d.amount = new IntRange(1, 2); });
        }

        /// <summary>
        /// A projectile prefab: moves at speed steps a second, lies on the pickup layer, is tagged
        /// with its name and aims with the avatar's aim view (AvatarContent is built first).
        /// </summary>
        public static Projectile Projectile(string name, float speed)
        {
            GameObject go = Play.Build.Prefab(name);
            // Unity only accepts a tag already defined in the project, so each projectile name has
            // to be one. The dagger's ProjectileTag matches on the dagger's name.
            go.tag = name;
            go.layer = (int)PickupLayer;
            go.Add<Entity>(e => e.team = EntityTeam.PLAYERS);
            go.Add<CircleCollider2D>(c => c.radius = 20f);
            // Every projectile uses radius 20 for both its collider and startRadius, and pauses
            // 0.1 after moving.
            return go.Add<Projectile>(p => { p.aimViewPrefab = AvatarContent.aimView; p.startSpeed = speed; p.startRadius = 20; p.postMovePause = 0.1f; });
        }

        public static PlayerAbilityProjectile Shot(Projectile prefab, int steps, bool bounce, AoeData aoe = null)
        {
            return new PlayerAbilityProjectile
            {
                prefab = prefab, baseSteps = steps, doesBounce = bounce, isAoe = aoe != null,
                aoeData = aoe ?? new AoeData(null, AoeBehavior.None),
            };
        }

        /// <summary>An ability prefab, registered addressable and at its link's address, and the AbilityData naming it.</summary>
        public static T Ability<T>(string name, string text, int cost, AbilityMovementType movement, PlayerAbilityProjectile shot) where T : PlayerAbility
        {
            GameObject go = Play.Build.Prefab(name);
            // The prefab is registered twice. Build.Addressable gives the AssetReference stored as
            // battlePrefab, and Register also puts the prefab at PlayerAbilities/ followed by its
            // name.
            AssetReference reference = Play.Build.Addressable(go);
            Addressables.Register("PlayerAbilities/" + name, go);
            return go.Add<T>(a =>
            {
                a.baseChargeCost = cost;
                a.movementType = movement;
                a.projectileData = shot;
                // The AbilityData asset shares the ability's name and points back at its prefab,
                // which lets Equipment and Consumable reach the prefab through abilityData.
                a.abilityData = Play.Build.Asset<AbilityData>(name, d => { d.displayName = name; d.effectDescription = text; d.battlePrefab = reference; });
            });
        }

        public static GameObject On<TEvent>(Component ability) where TEvent : PlayerAbilityEvent
        {
            // Returns the event's GameObject rather than the component, so several Do calls can
            // add effects under the same event.
            return Play.Build.Child(ability.gameObject, typeof(TEvent).Name).Add<TEvent>().gameObject;
        }

        /// <summary>An effect on its own child of the event, with the conditions that gate it.</summary>
        public static T Do<T>(GameObject abilityEvent, Action<T> init = null, params Type[] conditions) where T : PlayerAbilityEffect
        {
            GameObject go = Play.Build.Child(abilityEvent, typeof(T).Name);
            // Conditions are bare types added without setup. A condition whose fields must be set
            // is added to the returned effect's gameObject afterwards, as the weapon files do.
            foreach (Type condition in conditions) go.AddComponent(condition);
            return go.Add(init);
        }

        public static Equipment Equipment(WeaponType weapon, params PlayerAbility[] abilities)
        {
            return Play.Build.Asset<Equipment>(weapon.ToString(), e =>
            {
                e.weaponType = weapon;
                // The AbilityData entries are appended in argument order.
                foreach (PlayerAbility ability in abilities) e.abilities.Add(ability.abilityData);
            });
        }

        private static AreaOfEffect Aoe(string name, float radius, bool oneShot)
        {
            GameObject go = Play.Build.Prefab(name);
            go.layer = (int)GameLayer.DamageBall;
            var circle = go.Add<CircleCollider2D>(c => c.radius = radius);
            return go.Add<AreaOfEffect>(a => Area(a, circle, oneShot));
        }

        private static void Area(AreaOfEffect aoe, Collider2D collider, bool oneShot)
        {
            aoe.collider = collider;
            aoe.isOneShot = oneShot;
            // Areas report only the four beast layers named here, which are looked up by name.
            aoe.layerMask = LayerMask.GetMask("BeastScale", "BeastCore", "BeastBreakable", "BeastBarrier");
        }

        private static GameObject Pickup<T>(string name) where T : Pickup
        {
            GameObject go = Play.Build.Prefab(name);
            go.layer = (int)PickupLayer;
            go.Add<CircleCollider2D>(c => c.radius = 20f);
            // Pickups take between 0.3 and 0.5 to move.
            go.Add<T>(p => p.moveDuration = new FloatRange(0.3f, 0.5f));
            return go;
        }

        private static T Effect<T>(string name, Action<T> init) where T : EssenceEffect
        {
            return Play.Build.Prefab(name).Add(init);
        }

        private static Essence Essence<T>(string name, string text, Action<T> init) where T : Essence
        {
            // A name ending in Strong is displayed with " (strong)", so AcidStrong reads as Acid
            // (strong).
            var essence = Play.Build.Prefab(name).Add<T>(e => { e.displayName = name.Replace("Strong", " (strong)"); e.description = text; });
            init(essence);
            Play.Build.Addressable(essence.gameObject);
            Addressables.Register($"Assets/Battle/Essences/{name}.prefab", essence.gameObject);
            return essence;
        }

        private static ConsumableData Consumable(ConsumableAbility ability, int uses)
        {
            // The ConsumableData copies the ability's name, description and battlePrefab, so the
            // consumable loads the same ability prefab. The Consumable component added to the
            // ability's object then holds both the data and the ability.
            var data = Play.Build.Asset<ConsumableData>(ability.name, d =>
            {
                d.displayName = ability.name;
                d.effectDescription = ability.abilityData.effectDescription;
                d.uses = uses;
                d.battlePrefab = ability.abilityData.battlePrefab;
            });
            ability.gameObject.Add<Consumable>(c => { c.data = data; c.ability = ability; });
            return data;
        }
    }
}
