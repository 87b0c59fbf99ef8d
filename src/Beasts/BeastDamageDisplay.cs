/*
 * Keeps a label upright each frame and shows damage with a sign: 5 reads -5, while -3 reads +3 and
 * 0 reads +0.
 */
using UnityEngine;
using TMPro;
using Vo;

namespace BeastBreaker.Beasts
{
	[SelectionBase]
	public class BeastDamageDisplay : MonoBehaviour
	{
		public TMP_Text text;

		private void Update()
		{
			transform.up = Vector3.up;
		}

		public void UpdateDisplay(int damageAmnt)
		{
			text.text = damageAmnt > 0 ? $"-{damageAmnt}" : $"+{Mathf.Abs(damageAmnt)}";
		}
	}
}
