/*
 * Produces exactly one outline: a copy of the generator's soft outline points, with no tiling.
 */
using System.Collections.Generic;
using UnityEngine;

namespace BeastBreaker.Beasts.ScalePattern
{
	public class ScalePattern_Single : ScalePattern
	{
		public override List<List<Vector2>> GenerateOutlines(ScalePatternGenerator generator)
		{
			var outlines = new List<List<Vector2>>();
			outlines.Add(new List<Vector2>(generator.softOutline.points));
			return outlines;
		}
	}
}
