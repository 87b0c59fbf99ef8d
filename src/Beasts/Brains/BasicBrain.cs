/*
 * Holds a turn order as a serializable list of Turn entries, which carry no data.
 */
using BeastBreaker.Beasts.Conditions;
using BeastBreaker.Beasts.Parts;
using System;
using System.Collections.Generic;
using UnityEngine;
using Vo;

namespace BeastBreaker.Beasts.Brains
{
	public class BasicBrain : BeastBrain
	{
		[Serializable]
		public class Turn
		{
			
		}

		public List<Turn> turnOrder;
	}
}
