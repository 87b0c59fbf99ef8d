/*
 * Overwrites textField's text every frame with a fixed placeholder.
 */
namespace BeastBreaker.UI
{
	using UnityEngine;
	using TMPro;
	
	public class DebugUI : MonoBehaviour
	{
		public TextMeshPro textField;

		void Update()
		{
			textField.text = "not implemented";
		}
	}
}
