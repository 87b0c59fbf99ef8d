/*
 * Toggle tool that works in two steps. Execute asks for a health value and stores it; then, while
 * the tool is on, each click sets every beast part under the cursor to that health.
 */
using BeastBreaker.Beasts.Parts;
using UnityEngine;

namespace BeastBreaker.DebugTools.Tools
{
  public class SetBeastTileHealth : DebugTool
  {
    public override string name => "Set Beast Tile Health";
    public override bool isToggle => true;

    /// <summary>
    /// Stays null until a value is entered, so clicks do nothing before then. The last value
    /// entered is kept for all later clicks.
    /// </summary>
    int? health = null;

    public SetBeastTileHealth(DebugToolViewController viewController) : base(viewController)
    {
    }

    public override void Update()
    {
      if (health != null && IsMouseClicked())
      {
        var mousePos = new Vector3(
          Input.mousePosition.x,
          Input.mousePosition.y,
          -Camera.main.transform.position.z
        );
        var worldPos = Camera.main.ScreenToWorldPoint(mousePos);

        // Every beast part at the point is set, not just the topmost one.
        var collider = Physics2D.OverlapPointAll(worldPos);
        foreach (var col in collider)
        {
          var tile = col.GetComponent<BeastPart>();
          if (tile != null)
          {
            // SET HEALTH
            tile.entity.health.SetAmount(health.Value);
          }
        }
      }
    }

    public override void Execute()
    {
      viewController.ShowValuePopup()
        .Then(value => health = value);
    }
  }
}
