using System;
using BeastBreaker;
using BeastBreaker.Data;
using BeastBreaker.Data.Equipment;
using BeastBreaker.Player.Ability;
using BeastBreaker.Player.StatusEffects;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace Play
{
    /// <summary>
    /// Builders for ability prefabs and the few items the sword and bow use, until ItemContent
    /// (which holds the same builders) is on main.
    /// </summary>
    public static class WeaponBuild
    {
        public static StatusEffect strength;
        public static AreaOfEffect blast;

        public static void Build()
        {
            strength = Play.Build.Prefab("IncreaseStrength").Add<IncreaseStrengthStatus>(s => s.displayName = "Strength");
            GameObject go = Play.Build.Prefab("AreaOfEffect");
            go.layer = (int)GameLayer.DamageBall;
            var circle = go.Add<CircleCollider2D>(c => c.radius = 150f);
            blast = go.Add<AreaOfEffect>(a => { a.collider = circle; a.layerMask = LayerMask.GetMask("BeastScale", "BeastCore", "BeastBreakable", "BeastBarrier"); });
        }

        public static Projectile Projectile(string name, float speed)
        {
            GameObject go = Play.Build.Prefab(name);
            go.tag = name;
            go.layer = (int)GameLayer.AvatarAttack;
            go.Add<Entity>(e => e.team = EntityTeam.PLAYERS);
            go.Add<CircleCollider2D>(c => c.radius = 20f);
            return go.Add<Projectile>(p => { p.startSpeed = speed; p.startRadius = 20; p.postMovePause = 0.1f; });
        }

        public static PlayerAbilityProjectile Shot(Projectile prefab, int steps, bool bounce, AoeData aoe = null)
        {
            return new PlayerAbilityProjectile
            {
                prefab = prefab, baseSteps = steps, doesBounce = bounce, isAoe = aoe != null,
                aoeData = aoe ?? new AoeData(null, AoeBehavior.None),
            };
        }

        public static T Ability<T>(string name, string text, int cost, AbilityMovementType movement, PlayerAbilityProjectile shot) where T : PlayerAbility
        {
            GameObject go = Play.Build.Prefab(name);
            AssetReference reference = Play.Build.Addressable(go);
            return go.Add<T>(a =>
            {
                a.baseChargeCost = cost;
                a.movementType = movement;
                a.projectileData = shot;
                a.abilityData = Play.Build.Asset<AbilityData>(name, d => { d.displayName = name; d.effectDescription = text; d.battlePrefab = reference; });
            });
        }

        public static GameObject On<TEvent>(Component ability) where TEvent : PlayerAbilityEvent
        {
            return Play.Build.Child(ability.gameObject, typeof(TEvent).Name).Add<TEvent>().gameObject;
        }

        public static T Do<T>(GameObject abilityEvent, Action<T> init = null, params Type[] conditions) where T : PlayerAbilityEffect
        {
            GameObject go = Play.Build.Child(abilityEvent, typeof(T).Name);
            foreach (Type condition in conditions) go.AddComponent(condition);
            return go.Add(init);
        }

        public static Equipment Equipment(WeaponType weapon, params PlayerAbility[] abilities)
        {
            return Play.Build.Asset<Equipment>(weapon.ToString(), e =>
            {
                e.weaponType = weapon;
                foreach (PlayerAbility ability in abilities) e.abilities.Add(ability.abilityData);
            });
        }
    }
}
