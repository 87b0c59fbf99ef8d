/*
 * Brain configured with a single bullet spawn point and a bullet speed of 5 by default. Its
 * overridden start, end, setup, resolve and custom-event hooks are all empty, and it keeps the
 * base empty turn steps.
 */
using UnityEngine;

using BeastBreaker.Beasts.Parts;
using BeastBreaker.Arenas;
using BeastBreaker.Beasts.Tiles;
using Vo;

namespace BeastBreaker.Beasts.Brains
{
    public class GunTurtleBrain : BeastBrain
    {
        public Transform singleBulletSpawn;
        public int bulletSpeed = 5;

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
