/*
 * Static game-time control: timeScale reads 0 while frozen, and deltaTime is timeScale times
 * Unity's frame time times 1.5, so at scale 1 a 0.02 s frame gives 0.03. A freeze either lasts
 * until Unfreeze or counts down in Update, which advances only while a World instance is updating.
 */
namespace BeastBreaker
{
	using System.Threading.Tasks;
	using UnityEngine;
	
	public class World : VoSingleton<World>
	{
		public static float timeScale
		{
			get
			{
				return isFrozen ? 0f : _timeScale;
			}
			set
			{
				_timeScale = value;
			}
		}

		public static bool isFrozen => isFrozenIndefinitely || temporaryFreezeDuration > 0f;
		public static float deltaTime => timeScale * Time.deltaTime * 1.5f;

		private static float _timeScale = 1f;

		private static bool isFrozenIndefinitely = false;
		private static float temporaryFreezeDuration = 0f;

		void Update()
		{
			temporaryFreezeDuration = Mathf.Max(0f, temporaryFreezeDuration - Time.deltaTime);
		}

		public static void Freeze() { isFrozenIndefinitely = true; }
		/// <summary>
		/// Keeps the longer of the new duration and the time remaining; for example, 0.5 followed
		/// by 0.2 still leaves 0.5.
		/// </summary>
		public static void Freeze(float duration) { temporaryFreezeDuration = Mathf.Max(duration, temporaryFreezeDuration); }

		public static void Unfreeze() { isFrozenIndefinitely = false; temporaryFreezeDuration = 0f; }

		public static async Task WaitUntilUnfrozen()
		{
			await UnityAsync.Await.Until(() => !isFrozen);
		}
	}
}
