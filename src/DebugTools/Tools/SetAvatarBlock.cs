/*
 * One-shot tool that prompts for a number and sets the block of the fight avatar's entity to it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.DebugTools.Tools
{
  public class SetAvatarBlock : DebugTool
  {
    public override string name => "Set Avatar Block";
    public override bool isToggle => false;

    public SetAvatarBlock(DebugToolViewController viewController) : base(viewController)
    {
    }

    public override void Execute()
    {
      // The block resource is captured as the delegate target when Execute runs.
      viewController.ShowValuePopup()
        .Then(FightManager.I.avatar.entity.block.SetAmount);
    }
  }
}
