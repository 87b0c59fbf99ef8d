/*
 * One-shot tool that prompts for a number and sets the fight avatar's charge to it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.DebugTools.Tools
{
  public class SetAvatarCharge : DebugTool
  {
    public override string name => "Set Avatar Charge";
    public override bool isToggle => false;

    public SetAvatarCharge(DebugToolViewController viewController) : base(viewController)
    {
    }

    public override void Execute()
    {
      // The charge resource is captured as the delegate target when Execute runs.
      viewController.ShowValuePopup()
        .Then(FightManager.I.avatar.charge.SetAmount);
    }
  }
}
