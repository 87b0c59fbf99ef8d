/*
 * One-shot tool that prompts for a number and sets the health of the fight avatar's entity to it.
 */
using BeastBreaker.Records;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.DebugTools.Tools
{
  public class SetAvatarHealth : DebugTool
  {
    public override string name => "Set Avatar Health";
    public override bool isToggle => false;

    public SetAvatarHealth(DebugToolViewController viewController) : base(viewController)
    {
    }

    public override void Execute()
    {
      // The health resource is captured as the delegate target when Execute runs.
      viewController.ShowValuePopup()
        .Then(FightManager.I.avatar.entity.health.SetAmount);
    }
  }
}
