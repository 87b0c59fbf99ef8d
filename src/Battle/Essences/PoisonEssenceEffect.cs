/*
 * Poison effect on a beast part: while active it shows poison on the part's Tile and hooks the
 * part's regrow attempts, flashing the poison and answering false each time, until turnDuration
 * counted attempts clear it.
 */
using System.Threading.Tasks;
using BeastBreaker.Beasts.Parts;
using BeastBreaker.Beasts.Tiles;
using UnityEngine;

namespace BeastBreaker.Battle.Essences
{
    public class PoisonEssenceEffect : EssenceEffect
    {
        [SerializeField] private int turnDuration = 1;
        
        private int turnCounter = 0;
        private Tile tile;
        
        protected override void StartEvents()
        {
            beastPart.onTryRegrow += OnPartTryRegrow;
            tile = beastPart.GetComponent<Tile>();
            tile.SetPoisonVisible(true);
        }
        
        protected override void StopEvents()
        {
            if (beastPart == null) return;
            beastPart.onTryRegrow -= OnPartTryRegrow;
            tile.SetPoisonVisible(false);
        }

        private async Task<bool> OnPartTryRegrow()
        {
            await tile.FlashPoison(0.3f);
            
            if(beastPart is not BeastCore) turnCounter++;
            // Core parts never count: with turnDuration 1, the first non-core attempt sets the
            // counter to 1 and removes the effect.
            if(turnCounter >= turnDuration) beastPart.SetEssenceEffect(null);
            return false;
        }
    }
}
