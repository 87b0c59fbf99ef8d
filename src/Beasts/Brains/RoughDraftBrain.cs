/*
 * Brain holding five trigger-area references and adding no behaviour beyond BeastBrain.
 */
using UnityEngine;

namespace BeastBreaker.Beasts.Brains;

public class RoughDraftBrain : BeastBrain
{
	public Tiles.TriggerArea leftArea;

	public Tiles.TriggerArea rightArea;

	public Tiles.TriggerArea topArea;

	public Tiles.TriggerArea bottomArea;

	public Tiles.TriggerArea centerArea;
}
