/*
 * Reads the command-line options into a seed and an optional BattleSpec and starts the game
 * through Game.Start, with output going to the console. Each standard-input line is then echoed
 * with "> " and handed to Host.Command until input ends. Without --battle the spec stays null and
 * Game.Start loads the battle scene directly. An unknown option prints usage and exits with code
 * 2.
 */
using System;
using System.Globalization;
using System.Linq;
using BeastBreaker.Beasts;
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Data;

namespace Play
{
    /// <summary>
    /// The start: builds the battle scene as the Unity player would load it, then reads the
    /// player's input from standard input, one command a line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int seed = 0;
            BattleSpec battle = null;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--seed":
                        // The value is the next argument; ++i consumes it so the loop does not
                        // read it as an option.
                        seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
                        break;
                    case "--battle":
                        battle = new BattleSpec();
                        // Takes every following argument containing '=', stopping at one without
                        // it, as in "--battle beast=Wolf level=3 --seed 4"; a second --battle
                        // starts a fresh spec and drops earlier pairs.
                        while (i + 1 < args.Length && args[i + 1].Contains('='))
                        {
                            // Split at the first '=' only, so a value may itself contain '='.
                            string[] pair = args[++i].Split('=', 2);
                            SetOption(battle, pair[0], pair[1]);
                        }
                        break;
                    default:
                        Console.Error.WriteLine($"unknown option {args[i]}; use --seed N and --battle beast=NAME weapon=Sword essence=Acid strength=1 consumables=A,B started=true level=7 modifiers=RequiredToGain:Stun,ResistToGain:Weak");
                        return 2;
                }
            }

            Host host = Game.Start(seed, battle, Console.WriteLine);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                // The result is ignored: Host has already printed any failure, and reading goes
                // on.
                host.Command(line);
            }
            return 0;
        }

        private static void SetOption(BattleSpec battle, string key, string value)
        {
            switch (key)
            {
                case "beast": battle.beast = value; break;
                case "weapon": battle.weapon = Enum.Parse<WeaponType>(value, true); break;
                case "essence": battle.essence = Enum.Parse<EssenceType>(value, true); break;
                case "strength": battle.essenceStrength = int.Parse(value, CultureInfo.InvariantCulture); break;
                // Names only; Game.EnterBattle later matches each one to a consumable's display
                // name, ignoring case.
                case "consumables": battle.consumables = value.Split(',', StringSplitOptions.RemoveEmptyEntries); break;
                case "started": battle.didPlayerStartFight = bool.Parse(value); break;
                case "level": battle.level = int.Parse(value, CultureInfo.InvariantCulture); break;
                case "modifiers":
                    // Each item is "Type:Condition", both case-insensitive: "ResistToGain:Weak"
                    // gives type ResistToGain and condition Weak.
                    battle.modifiers = value.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => x.Split(':')).Select(x => new BeastModifier
                    {
                        type = Enum.Parse<BeastModifier.Type>(x[0], true),
                        conditionType = Enum.Parse<BeastConditionType>(x[1], true),
                    }).ToArray();
                    break;
                default: throw new ArgumentException($"unknown battle option {key}");
            }
        }
    }
}
