/*
 * Keeps an undirected adjacency graph between tile GameObjects as a dictionary from each tile to
 * its neighbour list. Every pair is stored in both directions, and numAdjacencies counts pairs.
 * Unity does not serialize dictionaries, so OnBeforeSerialize flattens the graph into three
 * parallel lists and OnAfterDeserialize rebuilds it and recounts the pairs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace BeastBreaker.Beasts.Tiles
{
    public class TileAdjacencyMatrix : MonoBehaviour, ISerializationCallbackReceiver
    {
        public bool isVisible => _isVisible;
        public float scale => _scale;
        public Color color => _color;

        [SerializeField]
        private bool _isVisible = true;
        
        [SerializeField]
        [ShowIfBool("_isVisible")]
        private float _scale = 1f;
        
        [SerializeField]
        [ShowIfBool("_isVisible")]
        private Color _color = Color.red;
        
        // Private data structure
        private Dictionary<GameObject, List<GameObject>> adjacencies = new Dictionary<GameObject, List<GameObject>>();
        private int numAdjacencies = 0;

        [SerializeField][HideInInspector] private List<GameObject> serializedAdjacencyKeys = new List<GameObject>();
        [SerializeField][HideInInspector] private List<int> serializedAdjacencyLengths = new List<int>();
        [SerializeField][HideInInspector] private List<GameObject> serializedAdjacencyValues = new List<GameObject>();

        /// <summary>
        /// An unknown tile gives an empty list, and neighbours whose GameObject no longer has a
        /// Tile are left out.
        /// </summary>
        public List<Tile> GetAdjacentTiles(Tile tile)
        {
	        var list = new List<Tile>();
	        if (adjacencies.ContainsKey(tile.gameObject))
	        {
					var gameObjects = adjacencies[tile.gameObject];
					foreach (var g in gameObjects)
					{
							var adjacentTile = g.GetComponent<Tile>();
							if (adjacentTile)
							{
								list.Add(adjacentTile);
							}
					}
			}
			return list;
        }

        // Method to add adjacency
        public void AddAdjacency(Tile tile1, Tile tile2)
        {
			// The && short-circuits, so the count only grows when both the first direction and the
			// reverse were new. Adding A,B twice, or B,A after A,B, leaves the count at 1.
			if (AddMonodirectionalAdjacency(tile1, tile2) && AddMonodirectionalAdjacency(tile2, tile1))
			{
				numAdjacencies++;
			}
        }

		/// <summary>
		/// Creates the list on first use and returns true only when toTile was not listed yet, so
		/// duplicates are rejected.
		/// </summary>
		private bool AddMonodirectionalAdjacency(Tile fromTile, Tile toTile)
		{
			if (!adjacencies.ContainsKey(fromTile.gameObject))
			{
				adjacencies.Add(fromTile.gameObject, new List<GameObject>());
			}

			var gameObjects = adjacencies[fromTile.gameObject];
			if (!gameObjects.Contains(toTile.gameObject))
			{
				gameObjects.Add(toTile.gameObject);
				return true;
			}
			else
			{
				return false;
			}
		}

		// Method to remove adjacency
		public void RemoveAdjacency(Tile tile1, Tile tile2)
		{
			// Mirrors AddAdjacency. Emptied neighbour lists stay in the dictionary as keys.
			if (RemoveMonodirectionalAdjacency(tile1, tile2) && RemoveMonodirectionalAdjacency(tile2, tile1))
			{
				numAdjacencies--;
			}
		}

		private bool RemoveMonodirectionalAdjacency(Tile fromTile, Tile toTile)
		{
	        if (adjacencies.ContainsKey(fromTile.gameObject))
	        {
		        var gameObjects = adjacencies[fromTile.gameObject];
		        return gameObjects.Remove(toTile.gameObject);
	        }
	        return false;
		}
        
        // Method to check adjacency
        public bool AreTilesAdjacent(Tile tile1, Tile tile2)
        {
            // Checks only the tile1-to-tile2 direction, which matches the reverse as long as pairs
            // are added through AddAdjacency.
            return adjacencies.ContainsKey(tile1.gameObject) && adjacencies[tile1.gameObject].Contains(tile2.gameObject);
        }

        public int GetNumberOfAdjacencies()
        {
	        return numAdjacencies;
        }
        
        public void Clear()
        {
	        adjacencies.Clear();
	        numAdjacencies = 0;
        }

        public void OnBeforeSerialize()
        {
            // Clear the lists
            serializedAdjacencyKeys.Clear();
            serializedAdjacencyLengths.Clear();
            serializedAdjacencyValues.Clear();

            // Copy the dictionary into the lists
            foreach (var entry in adjacencies)
            {
                // Format example: A with [B, C] and B with [A] becomes keys [A, B], lengths [2, 1]
                // and values [B, C, A]. Each length says how many of the following values belong
                // to its key.
                var key = entry.Key;
                var value = entry.Value;
                serializedAdjacencyKeys.Add(key);
                serializedAdjacencyLengths.Add(value.Count);
                foreach (var v in value)
                {
                    serializedAdjacencyValues.Add(v);
                }
            }
        }

        public void OnAfterDeserialize()
        {
            // Clear the dictionary
            adjacencies = new Dictionary<GameObject, List<GameObject>>();
            numAdjacencies = 0;

            // Rebuild the dictionary from the lists
            int index = 0;
            // Walks the values with a running index. The three lists must agree in size or
            // indexing throws, and a repeated key makes Dictionary.Add throw.
            for (int i = 0; i < serializedAdjacencyKeys.Count; i++)
            {
                var key = serializedAdjacencyKeys[i];
                var value = new List<GameObject>();
                var length = serializedAdjacencyLengths[i];
                numAdjacencies += length;
                for (int j = index; j < index + length; j++)
                {
                    var v = serializedAdjacencyValues[j];
                    value.Add(v);
                }
                adjacencies.Add(key, value);
                index += length;
            }
            // Each pair was counted once from each end, so the sum is halved. For example, A [B,
            // C], B [A] and C [A] sum to 4 and give 2 pairs.
            numAdjacencies /= 2;
        }
    }
}
