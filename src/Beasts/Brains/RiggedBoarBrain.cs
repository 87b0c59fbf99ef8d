/*
 * Chooses one of three attacks from the avatar's arena area and fires it in setup, using plan as
 * the animator trigger name. A turned-around flag is set when the avatar is in the east or south
 * triangle.
 */
using BeastBreaker.Arenas;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.Beasts.Parts;
using System.Threading.Tasks;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Brains
{
	public class RiggedBoarBrain : BeastBrain
	{
		bool turnedAround = false;

		public override async Task PlanTurn()
		{
			turnedAround = IsAvatarInArea(ArenaArea.EastTriangle) || IsAvatarInArea(ArenaArea.SouthTriangle);

			// Center is tested first, then west or east; any other area gets Lunge Top.
			if (IsAvatarInArea(ArenaArea.CenterOfArena))
			{
				plan = "Impale Center";
			}
			else if ( IsAvatarInArea(ArenaArea.WestTriangle) || 
					  IsAvatarInArea(ArenaArea.EastTriangle) )
			{
				plan = "Swipe Side";
			}
			else
			{
				plan = "Lunge Top";
			}
		}

		public override async Task SetupTurn()
		{
			beast.animator.SetTrigger(plan);
			beast.animator.SetBool("Turned Around", turnedAround);
		}

		public override async Task ResolveTurn()
		{
			
		}
	}
}
