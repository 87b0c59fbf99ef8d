/*
 * Acid attached to one beast part. While attached, it shows acid on the part's tile. Each time the
 * beast finishes regrowing parts, it damages the part and stamps a message. When the part dies, it
 * clears itself from the part. StartEvents and StopEvents pair these subscriptions with the acid
 * visual.
 */
using System.Threading.Tasks;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.Records;
using BeastBreaker.Shared;
using UnityEngine;

namespace BeastBreaker.Battle.Essences
{
	public class AcidEssenceEffect : EssenceEffect
	{
		/// <summary>
		/// Dealt once per regrow event, with the avatar's entity as the source.
		/// </summary>
		[SerializeField]
		private int damage;
		
		protected override void StartEvents()
		{
			// Called from SetBeastPart, so beastPart is already set here.
			beastPart.beast.onPostRegrowParts += OnBeastPostRegrow;
			beastPart.entity.onDie += OnPartDie;
			beastPart.GetComponent<Tile>().SetAcidVisible(true);
		}

		protected override void StopEvents()
		{
			//not guaranteed that event is still set up
			if (beastPart == null || beastPart.beast == null) return;
			beastPart.beast.onPostRegrowParts -= OnBeastPostRegrow;
			beastPart.entity.onDie -= OnPartDie;
			beastPart.GetComponent<Tile>().SetAcidVisible(false);
		}

		private async Task OnBeastPostRegrow()
		{
			// The damage source is the avatar's entity, not this effect.
			beastPart.entity.Damage(damage, FightManager.I.avatar.entity);

			SingletonManager<VoStampManager>.I.Stamp("ACID", Color.yellow, transform.position,
				VisualSettings.I.genericStamp);
		}

		private async Task OnPartDie(DeathRecord record)
		{
			// Clears the part's essence slot when the part dies.
			beastPart.SetEssenceEffect(null);
		}
	}
}
