/*
 * Shows an entity's health as text and refreshes it on each health change. WatchEntity must be
 * called before StopWatchingEntity. The label is kept upright and unmirrored.
 */
using UnityEngine;
using TMPro;
using Vo;
using BeastBreaker.Resources;

namespace BeastBreaker.Beasts
{
	[SelectionBase]
	public class BeastHealthDisplay : MonoBehaviour
	{

		public TMP_Text text;
		private Entity entity;

		public void WatchEntity(Entity entity)
		{
			this.entity = entity;
			entity.health.onChangeAmount += UpdateDisplay;
			UpdateDisplay(null);
		}

		public void StopWatchingEntity()
		{
			entity.health.onChangeAmount -= UpdateDisplay;
			entity = null;
		}

		private void Update()
		{
			transform.up = Vector3.up;
			Vector3 localScale = transform.localScale;
			// Matching the parent's world-scale sign cancels a flipped parent's mirroring.
			localScale.x = Mathf.Abs(localScale.x) * (transform.parent.lossyScale.x < 0 ? -1 : 1);
			localScale.y = Mathf.Abs(localScale.y) * (transform.parent.lossyScale.y < 0 ? -1 : 1);
			transform.localScale = localScale;
		}

		void UpdateDisplay(ResourceChangeRecord record) 
		{
			// Scales with a max health of one show no number.
			if (entity.isBeastScale && entity.health.max == 1)
			{
				text.text = "";
				return;
			}
			int healthAmnt = entity.health.amount;
			if (healthAmnt > 0) text.text = entity.health.amount.ToString();
			else text.text = "0";
		}
	}
}
