/*
 * Toggle tool that, while on, kills every beast part under the cursor on each click. It converts
 * the mouse position to a world point and tests all 2D colliders at that point.
 */
using BeastBreaker.Beasts.Parts;
using UnityEngine;

namespace BeastBreaker.DebugTools.Tools
{
  public class KillBeastTile : DebugTool
  {
    public override string name => "Kill Beast Tile";
    public override bool isToggle => true;

    public KillBeastTile(DebugToolViewController viewController) : base(viewController)
    {
    }

    public override void Update()
    {
      if (IsMouseClicked())
      {
        // Using the negated camera z as the depth puts the point on the z = 0 plane; for example,
        // a camera at z = -10 gives a depth of 10.
        var mousePos = new Vector3(Input.mousePosition.x, Input.mousePosition.y, -Camera.main.transform.position.z);
        var worldPos = Camera.main.ScreenToWorldPoint(mousePos);

        var collider = Physics2D.OverlapPointAll(worldPos);
        foreach (var col in collider)
        {
          var tile = col.GetComponent<BeastPart>();
          // Every overlapping part is killed, not just the topmost one.
          if (tile != null)
          {
            // KILL IT
            tile.entity.Die(null, false);
          }
        }
      }
    }
  }
}
