/*
 * When a projectile hits a beast scale, this spreads acid effects to the scales around it. It
 * walks the beast's tile adjacency out to range steps and passes only through tiles that carry a
 * BeastScale. Each scale reached that is alive and still free gets a new AcidEssenceEffect.
 */
using System.Threading.Tasks;
using BeastBreaker.Beasts.Parts;
using BeastBreaker.Beasts.Tiles;
using UnityEngine;

namespace BeastBreaker.Battle.Essences
{
	public class AcidEssence : Essence
	{
		/// <summary>
		/// Passed to GetAdjacentTiles as range: 0 reaches only the hit tile, and 1 also reaches its
		/// direct neighbours.
		/// </summary>
		[SerializeField]
		private int range = 1;

		[SerializeField]
		private AcidEssenceEffect effectPrefab;

		public override async Task Apply(Projectile projectile, Entity entity)
		{
			var scale = entity.GetComponent<BeastScale>();
			// Hitting anything that is not a scale applies nothing.
			if (scale == null) return;
			var tiles = BeastUtil.GetAdjacentTiles(FightManager.I.beast, scale.tile, range, FilterNonScales);
			foreach (var tile in tiles)
			{
				var tileScale = tile.GetComponent<BeastScale>();
				// The hit scale itself is yielded first, so it gets acid too when it qualifies.
				// Scales that already hold an essence effect, have no entity, or whose entity is
				// dead are skipped.
				if (tileScale == null || tileScale.essenceEffect != null || tileScale.entity == null || !tileScale.entity.isAlive) continue;
				var effect = Instantiate(effectPrefab);
				tileScale.SetEssenceEffect(effect);
			}
		}

		/// <summary>
		/// Returning true excludes a tile, so tiles without a scale are neither yielded nor walked
		/// through.
		/// </summary>
		private bool FilterNonScales(Tile tile)
		{
			var scale = tile.GetComponent<BeastScale>();
			return scale == null;
		}
	}
}
