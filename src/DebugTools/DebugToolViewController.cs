using System.Collections.Generic;
using RSG;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.DebugTools
{
  /// <summary>
  /// The debug panel: one button per tool, at most one toggle tool on at a time, and the popups
  /// through which tools ask the player for a number or a choice.
  /// </summary>
  public class DebugToolViewController : MonoBehaviour
  {
    [Tooltip("A Button with a TMP_Text label among its children, for tools and choices")]
    public Button buttonPrefab;
    public Transform toolContainer;

    [Header("Value Popup")]
    public GameObject valuePopup;
    public TMP_InputField valueInput;
    public Button valueConfirmButton;

    [Header("Choice Popup")]
    public GameObject choicePopup;
    public Transform choiceContainer;

    private DebugTool[] tools;
    private TMP_Text[] toolLabels;
    private DebugTool activeTool;
    private readonly List<Button> choiceButtons = new List<Button>();

    private void Awake()
    {
      valuePopup.SetActive(false);
      choicePopup.SetActive(false);
    }

    public void Initialize(DebugTool[] tools)
    {
      this.tools = tools;
      toolLabels = new TMP_Text[tools.Length];
      for (int i = 0; i < tools.Length; i++)
      {
        var tool = tools[i];
        var button = SpawnButton(toolContainer, tool.name);
        toolLabels[i] = button.GetComponentInChildren<TMP_Text>();
        button.onClick.AddListener(() => OnToolClicked(tool));
      }
    }

    private void Update()
    {
      activeTool?.Update();
    }

    /// <summary>
    /// Switching a toggle tool on switches the one that was on off, and runs its Execute (a tool
    /// may ask for its value there).
    /// </summary>
    private void OnToolClicked(DebugTool tool)
    {
      if (!tool.isToggle)
      {
        tool.Execute();
        return;
      }
      activeTool = activeTool == tool ? null : tool;
      for (int i = 0; i < tools.Length; i++)
      {
        toolLabels[i].text = tools[i] == activeTool ? tools[i].name + " (on)" : tools[i].name;
      }
      activeTool?.Execute();
    }

    /// <summary>
    /// Resolves with the whole number typed into the input field once it is confirmed; other
    /// text is refused and the popup stays open.
    /// </summary>
    public IPromise<int> ShowValuePopup()
    {
      var promise = new Promise<int>();
      valueInput.text = "";
      valuePopup.SetActive(true);
      valueInput.Select();
      valueConfirmButton.onClick.RemoveAllListeners();
      valueConfirmButton.onClick.AddListener(() =>
      {
        if (!int.TryParse(valueInput.text, out int value))
        {
          Debug.LogWarning($"Debug tools: \"{valueInput.text}\" is not a whole number");
          return;
        }
        valuePopup.SetActive(false);
        promise.Resolve(value);
      });
      return promise;
    }

    /// <summary>
    /// Resolves with the index of the label the player clicks.
    /// </summary>
    public IPromise<int> ShowChoicePopup(string[] labels)
    {
      var promise = new Promise<int>();
      ClearChoices();
      choicePopup.SetActive(true);
      for (int i = 0; i < labels.Length; i++)
      {
        int index = i;
        var button = SpawnButton(choiceContainer, labels[i]);
        button.onClick.AddListener(() =>
        {
          // Hidden before resolving, so a callback that opens the popup again keeps its buttons.
          ClearChoices();
          choicePopup.SetActive(false);
          promise.Resolve(index);
        });
        choiceButtons.Add(button);
      }
      return promise;
    }

    private void ClearChoices()
    {
      foreach (var button in choiceButtons)
      {
        Destroy(button.gameObject);
      }
      choiceButtons.Clear();
    }

    private Button SpawnButton(Transform container, string label)
    {
      var button = Instantiate(buttonPrefab, container, false);
      button.name = label;
      button.GetComponentInChildren<TMP_Text>().text = label;
      return button;
    }
  }
}
