using System.Threading.Tasks;
using UnityEngine;
using Vo;
using BeastBreaker.Records;

namespace BeastBreaker.Beasts
{
	/// Component that is attached to a Beast
	/// that causes it to grow one of it's body parts at the end of each Guardian turn
	public class BeastGrowth : MonoBehaviour
	{
		private Beast beast;

		private void Awake()
		{
			beast = GetComponent<Beast>();
		}

		private void OnEnable()
		{
			beast.onPreRegrowParts += OnRegrowParts;
		}

		private void OnDisable()
		{
			beast.onPreRegrowParts -= OnRegrowParts;
		}

		async Task OnRegrowParts()
		{
			// With nothing destroyed, no part regrows this turn.
			if (beast.destroyedCores.Count == 0) return;

			// Exactly one random destroyed core regrows per call.
			var coreToRegen = VoHelp.PickRandom(beast.destroyedCores);
			await beast.OnCoreRegenerate(coreToRegen);
		}
	}
}
