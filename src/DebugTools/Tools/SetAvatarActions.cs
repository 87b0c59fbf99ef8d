/*
 * One-shot tool that prompts for a number and sets the fight avatar's action count to it.
 */
using BeastBreaker.Player;
using BeastBreaker.Player.Ability;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.DebugTools.Tools
{
  public class SetAvatarActions : DebugTool
  {
    public override string name => "Set Avatar Actions";
    public override bool isToggle => false;

    public SetAvatarActions(DebugToolViewController viewController) : base(viewController)
    {
    }

    public override void Execute()
    {
      // The method group binds its target when Execute runs, so the value goes to the actions
      // resource present at that moment.
      viewController.ShowValuePopup()
        .Then(FightManager.I.avatar.actions.SetAmount);
    }
  }
}
