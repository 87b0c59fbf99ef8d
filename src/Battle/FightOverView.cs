/*
 * An end-of-fight overlay that starts invisible. Show makes it visible and input-blocking, then
 * plays the alert that matches the end condition.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace BeastBreaker.Battle
{
	[RequireComponent(typeof(CanvasGroup))]
	public class FightOverView : MonoBehaviour
	{
		[SerializeField]
		private TextAlertView diedAlertView;

		[SerializeField]
		private TextAlertView rampageAlertView;

		[SerializeField]
		private TextAlertView beastDefeated;

		private CanvasGroup canvasGroup;

		private void Awake()
		{
			canvasGroup = GetComponent<CanvasGroup>();
			// While hidden, the overlay also stops blocking raycasts, so it does not swallow
			// input.
			canvasGroup.alpha = 0;
			canvasGroup.blocksRaycasts = false;
		}

		/// <summary>
		/// Completes when the chosen alert's ShowAlert completes. For TextAlertView that is after
		/// its awaitTime, not after its animation.
		/// </summary>
		public async Task Show(EndCondition endCondition)
		{
			canvasGroup.alpha = 1;
			canvasGroup.blocksRaycasts = true;
			switch (endCondition)
			{
				case EndCondition.PLAYER_DIED:
					await diedAlertView.ShowAlert();
					break;
				case EndCondition.BEAST_FLEE:
					await rampageAlertView.ShowAlert();
					break;
				case EndCondition.BEAST_DIED:
					await beastDefeated.ShowAlert();
					break;
				default:
					// For any other condition the overlay is still shown and blocking, with no
					// alert played.
					Debug.LogError($"Unimplemented EndCondition {endCondition} in FightOverView");
					break;
			}
		}
	}
}
