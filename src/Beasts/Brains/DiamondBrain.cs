/*
 * Brain configured with poison spawn positions and a poison puddle magnitude of 3 by default.
 * Every hook it overrides, including the custom-event handler, is empty, and its turn steps stay
 * the base empty ones.
 */
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Beasts.Tiles;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Brains
{
    public class DiamondBrain : BeastBrain
    {
        public Transform[] poisonSpawnPositions;

        public int poisonPuddleMagnitude = 3;

        protected override void OnStartTurn()
        {

        }

        protected override void OnEndTurn()
        {

        }


        protected override void OnPreSetup()
        {

        }

        protected override void OnPostSetup()
        {

        }

        protected override void OnPreResolve()
        {

        }

        protected override void OnPostResolve()
        {

        }


        protected override void OnCustomEvent(string eventName)
        {
            
        }
    }
}
