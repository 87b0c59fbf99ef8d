/*
 * Tool that lets the user pick an essence by name. It then either clears the avatar's essence or
 * instantiates the chosen prefab by address and gives its Essence component to the avatar.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace BeastBreaker.DebugTools.Tools
{
  public class SetAvatarEssence : DebugTool
  {
    public override string name => "Set Avatar Essence";
    public override bool isToggle => false;

    public SetAvatarEssence(DebugToolViewController viewController) : base(viewController)
    {
    }

    public override void Execute()
    {
      var choices = new string[] {
        "None",
        "Explosive",
        "ExplosiveStrong",
        "Acid",
        "AcidStrong",
        "Poison",
        "PoisonStrong",
      };

      viewController.ShowChoicePopup(choices)
        .Then(async choice =>
        {
          // Index 0 is the "None" entry, so the position of the names in the array matters.
          if (choice == 0)
          {
            // Clear essence
            FightManager.I.avatar.SetEssence(null);
          }
          else
          {
            var path = "Assets/Battle/Essences/" + choices[choice] + ".prefab";
            // Unlike the status effect tool, this instantiates the prefab, so each pick creates a
            // new object in the scene.
            var essence = (await Addressables.InstantiateAsync(path).Task).GetComponent<Battle.Essences.Essence>();
            FightManager.I.avatar.SetEssence(essence);
          }
        });
      return;
    }
  }
}
