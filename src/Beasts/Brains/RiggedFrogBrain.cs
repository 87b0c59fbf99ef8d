/*
 * Always plans Back Kick, and in setup fires the animator trigger for it; resolving the turn does
 * nothing.
 */
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.Beasts.Parts;
using System.Threading.Tasks;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Brains
{
	public class RiggedFrogBrain : BeastBrain
	{
		public override async Task PlanTurn()
		{
			plan = "Back Kick";
		}

		public override async Task SetupTurn()
		{
			if (plan == "Back Kick")
			{
				beast.animator.SetTrigger("Play Back Kick Animation");
			}
		}

		public override async Task ResolveTurn()
		{

		}
	}
}
