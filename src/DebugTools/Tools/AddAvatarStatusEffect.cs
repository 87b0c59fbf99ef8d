/*
 * Debug tool that asks for a status effect name and then a value. It loads the matching prefab by
 * address and adds its StatusEffect component to the fight's avatar with that value.
 */
using System.Threading.Tasks;
using BeastBreaker.DebugTools;
using BeastBreaker.Player.StatusEffects;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.DebugTools.Tools
{
  public class AddAvatarStatusEffect : DebugTool
  {
    public override string name => "Add Avatar Status Effect";
    public override bool isToggle => false;

    public AddAvatarStatusEffect(DebugToolViewController viewController) : base(viewController)
    {
    }

    public override void Execute()
    {
      // Each name must match a prefab file name in the status effect folder, because the asset
      // address is built from it.
      var choices = new string[] {
        "Concentration",
        "Hardened",
        "IncreaseHaste",
        "IncreaseLaunch",
        "IncreaseStrength",
        "Vigor",
        "Invulnerable",
        "Parry",
        "Protection",
        "Retaliate",
        "Riposte",
      };

      viewController.ShowChoicePopup(choices)
        .Then(async choice =>
        {
          // The value prompt opens only after a name is chosen, so the two popups appear one after
          // the other.
          viewController.ShowValuePopup()
            .Then(async value =>
          {
            var path = "Assets/Battle/PlayerStatusEffects/" + choices[choice] + ".prefab";
            // The loaded prefab asset itself, not a scene instance, is what gets handed to the
            // avatar.
            var statusEffect = (await Addressables.LoadAssetAsync<GameObject>(path).Task).GetComponent<StatusEffect>();
            FightManager.I.avatar.AddStatusEffect(statusEffect, value);
          });
        });
      return;
    }
  }
}
