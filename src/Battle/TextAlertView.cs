/*
 * Shows a text alert that scales and fades along two curves over animTime, then hides itself.
 * ShowAlert starts the animation but resolves after awaitTime, independently of animTime.
 */
using System.Collections;
using System.Threading.Tasks;
using TMPro;
using UnityAsync;
using UnityEngine;
using Vo;

namespace BeastBreaker.Battle
{
	public class TextAlertView : MonoBehaviour
	{
		public AnimationCurve sizeCurve;
		public AnimationCurve alphaCurve;
		public TMP_Text textField;

		[Range(0f, 1.5f)]
		public float awaitTime = 0.1f;

		[Range(0.1f, 2.5f)]
		public float animTime = 0.1f;

		public float maxFontSize = 200;

		/// <summary>
		/// Bumped by each animation run, so an older coroutine sees a newer id and stops instead of
		/// hiding the view.
		/// </summary>
		private int animId = 0;

		public async Task ShowAlert()
		{
			gameObject.SetActive(true);
			StartCoroutine(AnimateCo());
			// The caller resumes after awaitTime, while the animation may still be running.
			await Await.Seconds(awaitTime).ConfigureAwait(this);
		}

		private IEnumerator AnimateCo()
		{
			animId++;
			var id = animId;
			var t = 0f;
			while (t < animTime)
			{
				t += Time.deltaTime;
				// Progress from 0 to 1; with animTime 0.5 and t 0.25, p is 0.5.
				var p = Mathf.Clamp01(t / animTime);
				textField.fontSizeMax = maxFontSize * sizeCurve.Evaluate(p);
				textField.color = textField.color.HardAlpha(alphaCurve.Evaluate(p));
				yield return null;
				// Checked after each yield, so a newer ShowAlert call takes over the animation.
				if (id != animId) yield break;
			}
			// Reached only by the latest run, after its full animTime.
			gameObject.SetActive(false);
		}
	}
}
