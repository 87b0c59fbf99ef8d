using UnityEngine;
using Vo;

namespace BeastBreaker.DebugTools
{
  /// <summary>
  /// One entry of the debug panel. A plain tool runs Execute when its button is clicked; a toggle
  /// tool runs Execute when switched on and then gets Update every frame until switched off.
  /// </summary>
  public abstract class DebugTool
  {
    protected readonly DebugToolViewController viewController;

    public abstract string name { get; }
    public abstract bool isToggle { get; }

    protected DebugTool(DebugToolViewController viewController)
    {
      this.viewController = viewController;
    }

    public virtual void Execute()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// A left click this frame that falls on the world, not on the UI (such as the panel's own
    /// buttons).
    /// </summary>
    protected bool IsMouseClicked()
    {
      return Input.GetMouseButtonDown(0) && !VoInput.IsOverlappingCanvas(Input.mousePosition);
    }
  }
}
