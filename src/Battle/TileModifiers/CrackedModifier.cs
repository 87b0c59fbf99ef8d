/*
 * A tile modifier for a beast part. It builds a crack mesh from the inner tile's outline and draws
 * it directly above that tile. It adds bonusDamage to every attack on the part and stamps a
 * message. When the part dies, it removes itself from the part.
 */
using System.Threading.Tasks;
using BeastBreaker.Records;
using BeastBreaker.Shared;
using UnityEngine;

namespace BeastBreaker.Battle.TileModifiers
{
	public class CrackedModifier : TileModifier
	{
		[SerializeField]
		private int bonusDamage;

		[SerializeField]
		private MeshGenerator meshGenerator;

		protected override void StartEvents()
		{
			//To align with tile because of uv
			meshGenerator.outline = beastPart.tile.innerTile.outline;
			meshGenerator.Generate();
			meshGenerator.renderOrder.sortingLayer = beastPart.tile.innerTile.renderOrder.sortingLayer;
			// The same sorting layer with order + 1 draws the crack just above the inner tile.
			meshGenerator.renderOrder.orderInLayer = beastPart.tile.innerTile.renderOrder.orderInLayer + 1;
			beastPart.entity.onAttacked += OnAttacked;
			beastPart.entity.onDie += OnDied;
		}

		protected override void StopEvents()
		{
			// Destroying the modifier before SetBeastPart leaves beastPart null, and then there is
			// nothing to unhook.
			if (beastPart == null) return;
			beastPart.entity.onAttacked -= OnAttacked;
			beastPart.entity.onDie -= OnDied;
		}

		private async Task OnAttacked(AttackRecord record)
		{
			// Adds bonusDamage to this attack's damage through the attack record.
			record.damage.Gain(bonusDamage);

			SingletonManager<VoStampManager>.I.Stamp("CRACKED", Color.yellow, transform.position,
				VisualSettings.I.genericStamp);
		}

		private async Task OnDied(DeathRecord record)
		{
			beastPart.RemoveTileModifier(this);
		}
	}
}
