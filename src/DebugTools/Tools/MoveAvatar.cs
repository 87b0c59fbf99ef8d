/*
 * Toggle tool that, while on, teleports the fight's avatar to the world point under the cursor on
 * each click.
 */
using UnityEngine;

namespace BeastBreaker.DebugTools.Tools
{
  public class MoveAvatar : DebugTool
  {
    public override string name => "Move Avatar";
    public override bool isToggle => true;

    public MoveAvatar(DebugToolViewController viewController) : base(viewController)
    {
    }

    public override void Update()
    {
      if (IsMouseClicked())
      {
        // The depth is the negated camera z, so the converted point, and with it the avatar, ends
        // up at world z of zero.
        var mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z);
        FightManager.I.avatar.transform.position = Camera.main.ScreenToWorldPoint(mousePos);
      }
    }
  }
}
