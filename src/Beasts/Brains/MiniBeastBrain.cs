/*
 * Brain that adds nothing, running only the empty base hooks.
 */
using UnityEngine;

using BeastBreaker.Beasts.Parts;
using BeastBreaker.Arenas;
using BeastBreaker.Beasts.Tiles;
using Vo;

namespace BeastBreaker.Beasts.Brains
{
	public class MiniBeastBrain : BeastBrain
	{
		
	}
}
