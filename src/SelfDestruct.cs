/*
 * Adds each frame's time and destroys its GameObject once selfDestructTime seconds have passed.
 */
namespace BeastBreaker
{
	using UnityEngine;
	
	public class SelfDestruct : MonoBehaviour
	{
		public float selfDestructTime = 1f;

		private float time = 0f;
		
		void Update()
		{
			time += Time.deltaTime;

			if (time >= selfDestructTime)
				Destroy(gameObject);
		}
	}
}
