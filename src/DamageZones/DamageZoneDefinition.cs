/*
 * Asset describing one kind of damage zone: its display name, description template and icon, the
 * pattern and colour used to draw it, which entities it can reach, and an ordered list of effects.
 * The event hooks pass an attack and its per-zone value on to every effect in sequence.
 * GetAllPossibleEntities gathers the entities the target setting allows from the global avatar,
 * projectile and entity registries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Vo;

namespace BeastBreaker.DamageZones
{
  [CreateAssetMenu(fileName = "NewDamageZone", menuName = "Beast Breaker/Damage Zone", order = -20)]
  public class DamageZoneDefinition : ScriptableObject
  {
    // Zone stats
    [Header("Damage Zone")]
    public string displayName;
    [TextArea]
    public string description;
    public Sprite icon;

    // Appearance
    [Header("Zone Pattern")]
    public Sprite pattern;
    public Color color;

    // Behavior
    public DamageZoneTarget damageTarget = DamageZoneTarget.AvatarsOnly;
    
    [Tooltip("Whether this damage zone counts different zone magnitudes, or just is simply on or off")]
    public bool hasMagnitude = true;

    // Effects
    public List<DamageZoneEffect> effects = new List<DamageZoneEffect>();

    // Display control
    public float uiTiling = 10;
    public float worldTiling = 10;

    /// <summary>
    /// Each hook fans out to every effect in list order, each awaited before the next, so the
    /// order of effects sets the order they run.
    /// </summary>
    public async Task OnTriggerAttack(BeastBreaker.Beasts.BeastAttack attack, DamageZoneValue zoneValue)
    {
      foreach (var effect in this.effects)
      {
        await effect.OnTriggerAttack(attack, zoneValue);
      }
    }

    /// <summary>
    /// Uses the same sequential fan-out as OnTriggerAttack. Because each call is awaited inside the
    /// loop, an effect whose task throws stops the effects after it from running.
    /// </summary>
    public async Task OnEntityEnter(Entity entity, BeastBreaker.Beasts.BeastAttack attack, DamageZoneValue zoneValue)
    {
      foreach (var effect in this.effects)
      {
        await effect.OnEntityEnter(entity, attack, zoneValue);
      }
    }

    public async Task OnEntityExit(Entity entity, BeastBreaker.Beasts.BeastAttack attack, DamageZoneValue zoneValue)
    {
      foreach (var effect in this.effects)
      {
        await effect.OnEntityExit(entity, attack, zoneValue);
      }
    }

    public async Task OnEntityStartMove(Entity entity, BeastBreaker.Beasts.BeastAttack attack, DamageZoneValue zoneValue)
    {
      foreach (var effect in this.effects)
      {
        await effect.OnEntityStartMove(entity, attack, zoneValue);
      }
    }

    public async Task OnEntityStopMove(Entity entity, BeastBreaker.Beasts.BeastAttack attack, DamageZoneValue zoneValue)
    {
      foreach (var effect in this.effects)
      {
        await effect.OnEntityStopMove(entity, attack, zoneValue);
      }
    }

    /// <summary>
    /// Collects candidates into a HashSet, so an entity reached through both the avatar and
    /// projectile registries appears only once. None, or any value the switch does not handle,
    /// returns an empty list.
    /// </summary>
    public List<Entity> GetAllPossibleEntities()
    {
      var allEntities = new HashSet<Entity>();
      switch (damageTarget)
      {
        case DamageZoneTarget.None:
          break;

        case DamageZoneTarget.AvatarsOnly:
          foreach (var avatar in Player.Avatar.allAvatars)
          {
            allEntities.Add(avatar.entity);
          }
          break;

        case DamageZoneTarget.ProjectilesOnly:
          foreach (var projectile in Projectile.allProjectiles)
          {
            allEntities.Add(projectile.entity);
          }
          break;

        case DamageZoneTarget.AvatarsAndProjectiles:
          foreach (var avatar in Player.Avatar.allAvatars)
          {
            allEntities.Add(avatar.entity);
          }
          foreach (var projectile in Projectile.allProjectiles)
          {
            allEntities.Add(projectile.entity);
          }
          break;

        case DamageZoneTarget.AllEntities:
          // Copies the whole entity registry, so the returned list is a snapshot that later
          // registry changes won't alter.
          allEntities.UnionWith(Entity.allEntities);
          break;
      }

      return allEntities.ToList();
    }
  }
}
