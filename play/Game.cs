using System;
using BeastBreaker.Data;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// The fight's scene data for a start through BattleSetup, as the expedition would hand it on.
    /// </summary>
    public class BattleSpec
    {
        public string beast;
        public WeaponType weapon = WeaponType.Sword;
        public EssenceType essence = EssenceType.Explosive;
        public int essenceStrength = 1;
        public string[] consumables = new string[0];
        public bool didPlayerStartFight;
        public int level = 7;
    }

    /// <summary>
    /// Loads the game as the player does: the content, then the battle scene, entered through
    /// TestSetup or, with a BattleSpec, through BattleSetup.
    /// </summary>
    public static class Game
    {
        public static Host Start(int seed, BattleSpec battle, Action<string> output)
        {
            EngineLoop.Reset();
            Debug.output = output;
            UnityEngine.Random.InitState(seed);
            var host = new Host(output);
            host.Run(1);
            return host;
        }
    }
}
