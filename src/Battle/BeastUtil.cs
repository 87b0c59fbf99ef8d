using System.Collections.Generic;
using BeastBreaker.Beasts;
using BeastBreaker.Beasts.Tiles;

namespace BeastBreaker.Battle
{
	public static class BeastUtil
	{
		public delegate bool TileFilter(Tile tile);

		/// <param name="tile">Start tile.</param>
		/// <param name="range">0 only includes the provided <see cref="tile"/> which can be used to validate if all adjacent tiles in a range satisfy a condition.</param>
		/// <param name="filter">Included when the filter returns <see langword="false"/>.</param>
		public static IEnumerable<Tile> GetAdjacentTiles(Beast beast, Tile tile, int range = 1, TileFilter filter = null)
		{
			var next = new Queue<Tile>();
			var processed = new HashSet<Tile>();
			next.Enqueue(tile);
			processed.Add(tile);
			var matrix = beast.tileAdjacencyMatrix;
			var setsProcessed = 0;
			// Each pass of this loop handles one ring, so the number of rings done limits the
			// distance.
			while (setsProcessed <= range && next.Count > 0)
			{
				var current = next;
				next = new Queue<Tile>();
				while (current.Count > 0)
				{
					var currentTile = current.Dequeue();
					yield return currentTile;

					var adjacent = matrix.GetAdjacentTiles(currentTile);
					foreach (var adjTile in adjacent)
					{
						// A tile enters the processed set when it is queued, so it is never
						// yielded twice.
						if (processed.Contains(adjTile)) continue;
						//potentially colliding objects might lag upon destruction resulting in wrong adjacency.
						if (!adjTile.gameObject.activeInHierarchy) continue;
						if (filter?.Invoke(adjTile) ?? false) continue;
						next.Enqueue(adjTile);
						processed.Add(adjTile);
					}
				}
				setsProcessed++;
			}
		}
	}
}
