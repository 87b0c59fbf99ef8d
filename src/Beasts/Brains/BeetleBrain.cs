/*
 * Brain with inspector-set references: candidate trigger tiles, front and behind trigger areas, a
 * torso core and arm bone, and minibeast and spawn-test settings. It overrides the start, end,
 * setup and resolve hooks with empty bodies and keeps the base empty PlanTurn, SetupTurn and
 * ResolveTurn, so it adds no turn behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

using BeastBreaker.Beasts.Parts;
using BeastBreaker.Arenas;
using BeastBreaker.Beasts.Tiles;
using Vo;

namespace BeastBreaker.Beasts.Brains
{
    public class BeetleBrain : BeastBrain
    {
        public List<Tile> possibleTriggerTiles;
        
        [Header("Areas")]
        public TriggerArea frontArea;
        public TriggerArea behindArea;

        [Header("Specific Parts")]
        public BeastCore torsoCore;
        public BeastBone armBone;

        [Header("Minibeast")]
        public bool doSpawnBeast;
        public Transform spawnAt;

        [Header("SpawnTest")]
        public bool doSpawnTest;
        public int spawnTestMagnitude = 3;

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
    }
}
