/*
 * Toggles the battle debug panel with the backquote key. The first press creates the panel under
 * this object and hands it the full set of tools; the next press destroys it. Every reopen
 * therefore starts from fresh tool instances with no leftover state.
 */
using BeastBreaker.Beasts.Parts;
using BeastBreaker.DebugTools.Tools;
using BeastBreaker.Player;
using UnityEngine;

namespace BeastBreaker.DebugTools
{
  public class BattleDebugTools : MonoBehaviour
  {
    [SerializeField] DebugToolViewController viewControllerPrefab;
    DebugToolViewController viewController;

    void Update()
    {
      if (Input.GetKeyDown(KeyCode.BackQuote))
      {
        if (viewController == null)
        {
          viewController = Instantiate(viewControllerPrefab, transform, false);

          // Initialize tools
          var tools = new DebugTool[]{
            new MoveAvatar(viewController),
            new SetAvatarHealth(viewController),
            new SetAvatarCharge(viewController),
            new SetAvatarBlock(viewController),
            new SetAvatarActions(viewController),
            new SetAvatarAmmo(viewController),
            new SetAvatarEssence(viewController),
            new AddAvatarStatusEffect(viewController),
            new KillBeastTile(viewController),
            new SetBeastCondition(viewController),
            new SetBeastTileHealth(viewController),
            };
          // Each tool already holds the controller from its constructor. The array order here is
          // the order in which the tools are passed to the panel.
          viewController.Initialize(tools);
        }
        else
        {
          // The field is cleared after destroying the panel, so the null check above rebuilds
          // everything on the next key press.
          GameObject.Destroy(viewController.gameObject);
          viewController = null;
        }
      }
    }
  }
}
