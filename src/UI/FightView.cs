/*
 * Holds an inspector reference to the playfield RectTransform and has no behaviour of its own.
 */
namespace BeastBreaker.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	using Shared;
	using Battle;
	
	public class FightView : MonoBehaviour
	{
		[Header("Pointers")]
		public RectTransform playfield;
	}
}
