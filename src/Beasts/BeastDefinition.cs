/*
 * An editor-created asset that pairs a beast prefab with the name shown for it.
 */
using UnityEngine;
using TMPro;
using Vo;
using BeastBreaker.Animation;
using BeastBreaker.Beasts.Tiles;
using BeastBreaker.Beasts.Parts;
using BeastBreaker.Effects;

namespace BeastBreaker.Beasts
{
	[CreateAssetMenu(
	fileName = "NewBeast",
	menuName = "Beast Breaker/Beast Definition",
	order = -20)]
	public class BeastDefinition : ScriptableObject
	{

		public Beast defaultPrefab;
		public string displayName = "Beast";
	}
}
