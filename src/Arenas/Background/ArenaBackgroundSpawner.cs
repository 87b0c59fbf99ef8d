/*
 * On wake, creates one background picked at random from the array as a child of this object.
 */
using UnityEngine;
using Vo;

namespace BeastBreaker.Arenas.Background
{
	public class ArenaBackgroundSpawner : MonoBehaviour
	{
		public ArenaBackground[] backgrounds;
	
		private void Awake()
		{
			Instantiate(VoHelp.PickRandomFromArray(backgrounds), transform);
		}
	}
}
