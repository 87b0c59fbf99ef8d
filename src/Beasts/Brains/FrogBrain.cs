/*
 * Brain with inspector-set spawn points and puddle magnitudes for three hazard kinds, eight
 * trigger areas, and core, limb, croaker and tongue references. Its one working rule is croaker
 * visibility: Start hides every croaker, and each pre-setup shows them only while attackState is
 * Croak and resurrects them. The other hooks are empty, and two private enums list attack states
 * and last-attack variants.
 */
using BeastBreaker.Arenas;
using BeastBreaker.Beasts.Parts;
using BeastBreaker.Beasts.ScalePattern;
using BeastBreaker.Beasts.Tiles;
using System.Collections.Generic;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Brains
{
    public class FrogBrain : BeastBrain
    {
        public Transform[] poisonSpawnPositions;
        public Transform[] stickySpawnPositions;
        public Transform[] acidSpawnPositions;

        [Header("TriggerAreas")]
        public TriggerArea topLeftTri;
        public TriggerArea topRightTri;
        public TriggerArea bottomLeftTri;
        public TriggerArea bottomRightTri;
        
        public TriggerArea topLeftQuad;
        public TriggerArea topRightQuad;
        public TriggerArea bottomLeftQuad;
        public TriggerArea bottomRightQuad;

        [Header("Parts")]
        public Entity mainCore;
        public List<Entity> limbs;
        public List<Entity> croakers;

        [Header("TongueParts")]
        public List<Tile> tongueTiles;



        public int poisonPuddleMagnitude = 3;
        public int stickyPuddleMagnitude = 3;
        public int acidPuddleMagnitude = 3;

        /// <summary>
        /// Hides every croaker when the component starts, before any attack state applies.
        /// </summary>
        void Start()
        {
            foreach (var croaker in croakers)
            {
                croaker.gameObject.SetActive(false);
            }
        }

        protected override void OnStartTurn()
        {

        }

        protected override void OnEndTurn()
        {

        }


        protected override void OnPreSetup()
        {
            //toggle visibility of the croakers if we are changing states
            foreach (var croaker in croakers)
            {
                // Each pre-setup makes a croaker active only while the state is Croak, so leaving
                // that state hides it again.
                croaker.gameObject.SetActive(attackState == AttackState.Croak);
                // Resurrected on every pre-setup whether shown or hidden, so a croaker killed
                // earlier is alive again whenever it reappears.
                croaker.Resurrect();
            }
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

        /// <summary>
        /// Starts at Entry, so OnPreSetup keeps the croakers hidden until the state becomes Croak.
        /// </summary>
        private AttackState attackState = AttackState.Entry;

        private enum AttackState
        {
            Entry,
            Croak,
            Kick,
            Tongue,
            HopDrop,
            Vomit,
            BodySlam,
        }

        private enum LastAttack
        {
            NA,
            KickTL,
            KickTR,
            KickBL,
            KickBR,
            VomitTL,
            VomitTR,
            VomitBL,
            VomitBR,
            BodySlamTL,
            BodySlamTR,
            BodySlamBL,
            BodySlamBR
        }
    }
}
