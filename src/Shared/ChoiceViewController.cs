using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.Shared
{
	/// <summary>
	/// A screen that asks the player to pick one of several choices, one button each.
	/// </summary>
	public class ChoiceViewController : MonoBehaviour
	{
		public TMP_Text titleText;
		[Tooltip("A Button with a TMP_Text label among its children")]
		public Button buttonPrefab;
		public Transform buttonContainer;

		private readonly List<Button> buttons = new List<Button>();

		/// <summary>
		/// Shows the title and the choices, the default one marked and selected. The task completes
		/// once the player has clicked a choice and its callback has run; the screen is then hidden.
		/// </summary>
		public Task ResolveChoices(string title, List<Choice> choices)
		{
			if (choices.Count == 0) throw new ArgumentException("There is nothing to choose from", nameof(choices));
			var chosen = new TaskCompletionSource();
			titleText.text = title;
			gameObject.SetActive(true);
			foreach (var choice in choices)
			{
				var button = Instantiate(buttonPrefab, buttonContainer, false);
				button.name = choice.label;
				button.GetComponentInChildren<TMP_Text>().text = choice.isDefault ? choice.label + " (default)" : choice.label;
				button.onClick.AddListener(() => OnChosen(choice, chosen));
				buttons.Add(button);
				if (choice.isDefault) button.Select();
			}
			return chosen.Task;
		}

		private void OnChosen(Choice choice, TaskCompletionSource chosen)
		{
			if (chosen.Task.IsCompleted) return;
			foreach (var button in buttons)
			{
				Destroy(button.gameObject);
			}
			buttons.Clear();
			gameObject.SetActive(false);
			try
			{
				choice.onChosen?.Invoke();
				chosen.SetResult();
			}
			catch (Exception e)
			{
				chosen.SetException(e);
			}
		}
	}
}
