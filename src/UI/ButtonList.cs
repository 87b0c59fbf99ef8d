/*
 * Keeps input focus on one list of Selectables at a time through the static focusedList, and moves
 * the selection within that list. Focus searches forward from the stored index past inactive or
 * non-interactable entries, then selects a button and fires the events. LoseFocus clears this
 * list's EventSystem selection and the static. A list set as pendingFocusList focuses itself in
 * Update when the intention button is pressed. BuildGridMap works out, for each button, its
 * nearest neighbour in each screen direction.
 */
namespace BeastBreaker.UI
{
	using Vo;
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.EventSystems;
	using System;
	using System.Collections.Generic;

	public class ButtonList : MonoBehaviour
	{
		public enum Axis
		{
			Horizontal,
			Vertical,
			Grid
		}

		public class NavigationMap
		{
			/// <summary>
			/// Best neighbour found so far in one direction; an index of -1 with maximum distances
			/// means no neighbour has been found yet.
			/// </summary>
			public class DirData
			{
				public int index = -1;
				public float dist = float.MaxValue;
				public float delta = float.MaxValue;

				public void Clear()
				{
					index = -1;
					dist = float.MaxValue;
					delta = float.MaxValue;
				}

				/// <summary>
				/// Ranks a candidate by perpendicular offset first and by forward distance second.
				/// A smaller delta wins outright, a clearly larger one loses, and nearly equal
				/// deltas fall back to comparing dist. Any first candidate beats the cleared
				/// MaxValue state.
				/// </summary>
				public bool IsCloser(float dist, float delta)
				{
					if (delta < this.delta)
						return true;

					else if (!Mathf.Approximately(delta, this.delta))
						return false;

					else if (dist < this.dist)
						return true;

					return false;
				}
			}

			public int index;
			public DirData left = new DirData();
			public DirData right = new DirData();
			public DirData up = new DirData();
			public DirData down = new DirData();
		}

		/// <summary>
		/// Set from outside; while unfocused, the list that matches it focuses itself in Update
		/// when the intention button is pressed.
		/// </summary>
		public static ButtonList pendingFocusList { get; set; }

		public static ButtonList focusedList { get; private set; }
		public static bool isAnythingFocused => focusedList != null;

		public List<Selectable> buttons = new List<Selectable>();

		public Axis axis;

		[Header("Behavior")]
		[Tooltip("Automatically use the Select action to click buttons")]
		public bool autoClick = true;
		public bool canManuallyLoseFocus = true;
		public bool resetIndexOnFocus = false;
		public bool loseFocusOnConfirm = true;
		public bool wrapSelection = true;

		public List<NavigationMap> gridMap = new List<NavigationMap>();
		
		// Unsafe just means that lists cannot be affected by multiple buttons in a single frame
		public bool isUnsafe
		{
			get;
			set;
		}

		public bool isFocused
		{
			get;
			private set;
		}

		public int selectedIndex
		{
			get;
			private set;
		}

		public Selectable selectedButton
		{
			get
			{
				if (!isFocused)
					return null;
				
				return buttons[selectedIndex];
			}
		}

		public bool hasButtons
		{
			get
			{
				return buttons.Count > 0;
			}
		}

		public System.Action onGainFocus;
		public System.Action onLoseFocus;
		public System.Action onChangeFocus;

		/// <summary>
		/// True from Focus until the next Update; during that time ClickSelectedButtonIfReady does
		/// nothing.
		/// </summary>
		public bool firstFrame
		{
			get;
			private set;
		}

		/// <summary>
		/// A selectIndex of -1 keeps the list's own choice. If another list already holds focus, an
		/// error is logged but this list still takes over focusedList. An empty list only logs.
		/// </summary>
		public void Focus(int selectIndex = -1, bool fireEvent = true)
		{
			if (!isFocused)
			{
				if (focusedList != null)
					Debug.LogError($"ButtonList: Trying to focus on {name}, but {focusedList} is already selected", focusedList);
			}

			if (buttons.Count == 0)
			{
				Debug.LogError("ButtonList has no valid options!", this);
			}

			else if (!isFocused)
			{
				// Set Focus
				isFocused = true;
				focusedList = this;

				// Log
				GameManager.Log($"ButtonList: {name} Gains Focus", LogFilter.Input, this);

				// Invoke event
				if (fireEvent)
					onGainFocus?.Invoke();
				
				if (resetIndexOnFocus)
					selectedIndex = 0;

				// Stepping back one and then searching forward by 1 makes the stored index itself
				// the first candidate: a stored 2 becomes 1, then 2 again if that button is active
				// and interactable, otherwise the next usable one.
				selectedIndex--;

				selectedIndex = GetNextButtonIndex(1);

				if (selectedIndex < 0)
					Debug.LogError("ButtonList has no valid options!", this);

				firstFrame = true;

				// An explicit selectIndex overrides the searched index and is used as given,
				// without the usability check or clamping.
				int selectButtonIndex = selectIndex != -1 ? selectIndex : selectedIndex;

				SelectButton(selectButtonIndex, true, fireEvent);
			}

			else if (selectIndex != -1)
			{
				// When the list is already focused, only an explicit index moves the selection,
				// and it is clamped into range; for example, 9 in a list of 4 selects 3.
				SelectButton(Mathf.Clamp(selectIndex, 0, buttons.Count - 1), fireEvent: fireEvent);
			}
		}

		/// <summary>
		/// A button that is not in the list gives -1, which focuses on the default selection.
		/// </summary>
		public void Focus(Button onButton)
		{
			Focus(buttons.IndexOf(onButton));
		}

		public void LoseFocus(bool fireEvent = true)
		{
			if (!isFocused)
				return;

			// Remove select handle
			if (EventSystem.current != null)
			{
				EventSystem system = EventSystem.current.GetComponent<EventSystem>();

				if (system.currentSelectedGameObject != null)
				{
					// Clears the EventSystem selection only when it belongs to this list, so
					// another UI's selection is left alone.
					if (buttons.Contains(system.currentSelectedGameObject.GetComponent<Selectable>()))
						system.SetSelectedGameObject(null);
				}
			}

			// Remove focus
			isFocused = false;
			focusedList = null;

			// Log
			GameManager.Log($"ButtonList: {name} Lost Focus", LogFilter.Input, this);

			// Invoke event
			if (fireEvent)
				onLoseFocus?.Invoke();
		}

		public static void LoseFocusAll()
		{
			if (focusedList != null)
				focusedList.LoseFocus();
		}

		void OnDisable()
		{
			LoseFocus();
		}

		void Update()
		{
			if (firstFrame)
			{
				firstFrame = false;
			}

			else if (!isFocused)
			{
				if (pendingFocusList == this)
				{
					if (GameManager.IsIntentionButtonDown())
					{
						Focus();
					}
				}
			}
		}

		public void ClickSelectedButtonIfReady()
		{
			if (firstFrame)
				return;

			ClickSelectedButton();
		}

		public void ClickSelectedButton()
		{
			if (selectedButton is Button)
			{
				var button = (Button)selectedButton;

				// First lose focus since unfocusing relies on selectableGameObject
				if (loseFocusOnConfirm)
					LoseFocus();

				// Actually click the button
				button.onClick?.Invoke();
			}
		}

		/// <summary>
		/// Returns the next usable button index in steps of dir, skipping inactive or
		/// non-interactable buttons. Without wrapSelection, reaching either end returns the current
		/// index unchanged; for example, at 3 of 4 with dir 1 the result stays 3.
		/// </summary>
		int GetNextButtonIndex(int dir)
		{
			if (dir == 0)
				Debug.LogError("ButtonList: Next Button Index Direction cannot be Zero", this);

			int nextIndex	= selectedIndex + dir;

			if (nextIndex < 0)
			{
				if (!wrapSelection)
					return selectedIndex;

				nextIndex = buttons.Count - 1;
			}

			else if (nextIndex >= buttons.Count)
			{
				if (!wrapSelection)
					return selectedIndex;

				nextIndex = 0;
			}

			// Always ends: each step moves on, wraps or returns at an end, and a full lap returns.
			int start = nextIndex;
			while	(!buttons[nextIndex].gameObject.activeInHierarchy || !buttons[nextIndex].interactable)
			{
				nextIndex = nextIndex + dir;

				// A wrap while skipping goes on checking from the far end.
				if (dir < 0 && nextIndex < 0)
				{
					if (!wrapSelection)
						return selectedIndex;

					nextIndex = buttons.Count - 1;
				}

				else if (dir > 0 && nextIndex >= buttons.Count)
				{
					if (!wrapSelection)
						return selectedIndex;

					nextIndex = 0;
				}

				// Back where the search began, so no button is usable.
				if (nextIndex == start)
					return dir < 0 ? buttons.Count - 1 : 0;
			}

			return nextIndex;
		}

		/// <summary>
		/// forceSelection reselects even the current index; Focus and ReplaceFullList use it so
		/// that Select is called again.
		/// </summary>
		void SelectButton(int index, bool forceSelection = false, bool fireEvent = true)
		{
			if (index == selectedIndex && !forceSelection)
				return;

			selectedIndex = index;
			buttons[selectedIndex].Select();

			if (fireEvent)
			{
				onChangeFocus?.Invoke();
			}
		}

		public void ReplaceFullList(List<Selectable> newList)
		{
			buttons = newList;

			if (isFocused)
			{
				if (buttons.Count == 0)
				{
					LoseFocus();
					return;
				}

				// The index is clamped to the new size; for example, 5 with three buttons becomes
				// 2.
				selectedIndex = Mathf.Clamp(selectedIndex, 0, buttons.Count - 1);

				SelectButton(selectedIndex, forceSelection: true, fireEvent: true);
			}
		}

		/// <summary>
		/// Rebuilds gridMap from scratch with one entry per button. For each active button, it
		/// compares every other active button by world position and keeps the closest neighbour in
		/// each direction. Inactive buttons keep cleared entries.
		/// </summary>
		public void BuildGridMap()
		{
			// Initialize
			gridMap = new List<NavigationMap>();

			// Add missing size
			for	(int i = 0; i < buttons.Count; i++)
			{
				var newMap = new NavigationMap();
				newMap.index = i;
				gridMap.Add(newMap);
			}

			for	(int i = 0; i < buttons.Count; i++)
			{
				// Skip Inactive
				if (!buttons[i].gameObject.activeInHierarchy)
					continue;

				var map = gridMap[i];

				Vector3 pos = buttons[i].transform.position;

				for	(int j = 0; j < buttons.Count; j++)
				{
					// Skip self
					if (i == j)
						continue;

					// Skip Inactive
					if (!buttons[j].gameObject.activeInHierarchy)
						continue;
					
					// Measure distance
					Vector2 jpos	= buttons[j].transform.position;

					// Example: from (0,0), a button at (100,10) is a right candidate with dist 100
					// and delta 10. Because the vertical checks run apart from the horizontal
					// ones, it is also an up candidate with dist 10 and delta 100.
					float distX		= jpos.x - pos.x;
					float absDistX	= Mathf.Abs(distX);
					float distY		= jpos.y - pos.y;
					float absDistY	= Mathf.Abs(distY);

					// Check error
					if (absDistX == 0 && absDistY == 0)
						Debug.LogError("Trying to build grid with overlapping buttons: " + buttons[i].name + " / " + buttons[j].name);

					// Right
					if	(jpos.x > pos.x && map.right.IsCloser(distX, absDistY))
					{
						map.right.dist	= distX;
						map.right.delta	= absDistY;
						map.right.index	= j;
					}

					// Left
					else if	(jpos.x < pos.x && map.left.IsCloser(-distX, absDistY))
					{
						map.left.dist	= -distX;
						map.left.delta	= absDistY;
						map.left.index	= j;
					}

					// Up
					if	(jpos.y > pos.y && map.up.IsCloser(distY, absDistX))
					{
						map.up.dist		= distY;
						map.up.delta	= absDistX;
						map.up.index	= j;
					}

					// Down
					else if	(jpos.y < pos.y && map.down.IsCloser(-distY, absDistX))
					{
						map.down.dist	= -distY;
						map.down.delta	= absDistX;
						map.down.index	= j;
					}
				}
			}
		}
	}
}
