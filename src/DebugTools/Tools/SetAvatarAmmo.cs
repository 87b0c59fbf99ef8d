/*
 * One-shot tool that prompts for a number and sets the fight avatar's ammo to it.
 */
using BeastBreaker.Player;
using BeastBreaker.Player.Ability;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.DebugTools.Tools
{
  public class SetAvatarAmmo : DebugTool
  {
    public override string name => "Set Avatar Ammo";
    public override bool isToggle => false;

    public SetAvatarAmmo(DebugToolViewController viewController) : base(viewController)
    {
    }

    public override void Execute()
    {
      // The ammo resource is resolved when the popup opens, not when the number is confirmed.
      viewController.ShowValuePopup()
        .Then(FightManager.I.avatar.ammo.SetAmount);
    }
  }
}
