/*
 * Tool that asks for a beast condition type and then an amount, and passes both to the fight
 * beast's AddConditionBuildup.
 */
using System.Linq;
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Beasts.Parts;
using BeastBreaker.Player;
using UnityEngine;

namespace BeastBreaker.DebugTools.Tools
{
  public class SetBeastCondition : DebugTool
  {
    public override string name => "Set Beast Condition";
    public override bool isToggle => false;

    public SetBeastCondition(DebugToolViewController viewController) : base(viewController)
    {
    }

    public override void Execute()
    {
      var choices = new BeastConditionType[] {
        BeastConditionType.Anger,
        BeastConditionType.Scar,
        BeastConditionType.Slow,
        BeastConditionType.Stun,
        BeastConditionType.Weak,
      };

      // The popup shows the enum names and returns an index into this same array, which keeps the
      // labels and values aligned.
      viewController.ShowChoicePopup(choices.Select(x => x.ToString()).ToArray())
        .Then(choice =>
        {
          // The amount prompt opens only after a condition has been picked.
          viewController.ShowValuePopup()
            .Then(value =>
          {
            FightManager.I.beast.AddConditionBuildup(choices[choice], value);
          });
        });
    }
  }
}
