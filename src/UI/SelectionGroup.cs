/*
 * Manages directional focus over a list of Selectables, with at most one group held in the static
 * focusedList at a time. Focus picks a starting button, skipping inactive or non-interactable
 * ones, and selects it through Selectable.Select; LoseFocus clears the static slot.
 * ClickSelectedButton invokes only Buttons and can drop focus first. BuildGridMap works out in
 * advance the nearest button in each of four directions for grid layouts.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace BeastBreaker.UI {
    public class SelectionGroup : MonoBehaviour {
        public List<Selectable> buttons = new List<Selectable>();
        [Header("Behavior")]
        [Tooltip("Automatically use the Select action to click buttons")]
        public bool autoClick = true;
        public bool canManuallyLoseFocus = true;
        public bool resetIndexOnFocus = false;
        public bool loseFocusOnConfirm = true;
        public bool wrapSelection = true;
        public Action onGainFocus, onLoseFocus, onChangeFocus;
        
        public enum Axis {
            Horizontal, Vertical, Grid
        }
        public Axis axis;
        
        /// <summary> A list providing each buttons navigation directions in a grid. Lists are not auto-calculated</summary>
        public List<NavigationMap> gridMap = new List<NavigationMap>();
        public class NavigationMap {
            public class DirData {
                /// <summary>
                /// An index of -1 and max values mean no neighbour has been found yet, so any first
                /// candidate counts as closer.
                /// </summary>
                public int index = -1;
                public float dist = float.MaxValue;
                public float delta = float.MaxValue;
                public void Clear() {
                    index = -1;
                    dist = float.MaxValue;
                    delta = float.MaxValue;
                }
                /// <summary>
                /// Seen from a button, one at (10, 0) beats one at (3, 4) for right, because an
                /// offset of 0 beats 4 even though 3 is nearer.
                /// </summary>
                public bool IsCloser(float dist, float delta) { // NOTE: Prioritize direction delta over multi-directional distance
                    if (delta < this.delta) return true;
                    else if (!Mathf.Approximately(delta, this.delta)) return false;
                    else if (dist < this.dist) return true;
                    else return false;
                }
            }
            public int index;
            public DirData left = new DirData(), right = new DirData();
            public DirData up = new DirData(), down = new DirData();
        }
        
        
        /// <summary>
        /// Shared by every group; another group's Focus logs an error while this is set.
        /// </summary>
        public static SelectionGroup focusedList { get; private set; }

        public static bool isAnythingFocused => focusedList != null;

        public bool isUnsafe { get; set; }

        public bool isFocused { get; private set; }
        public int selectedIndex { get; private set; }

        public Selectable selectedButton {
            get {
                if (!isFocused) return null;
                // Returns null when the group is unfocused.
                return buttons[selectedIndex];
            }
        }


        public bool hasButtons => buttons.Count > 0;

        /// <summary>
        /// Stays true from gaining focus until this group's next Update, and
        /// ClickSelectedButtonIfReady does nothing while it is true.
        /// </summary>
        public bool firstFrame { get; private set; }

        /// <summary>
        /// Grants input focus to this SelectionList
        /// </summary>
        /// <param name="selectIndex">What button to initially select</param>
        /// <param name="fireEvent">Send the event OnFocusGained</param>
        public void Focus(int selectIndex = -1, bool fireEvent = true) {
            // This only logs; the focus still goes ahead.
            if (!isFocused && focusedList != null)
                Debug.LogError($"ButtonList: Trying to focus on {name}, but {focusedList} is already selected",
                    focusedList);

            // Ignore if already focused, we just want to update our index
            if (buttons.Count == 0) {
                Debug.LogError("ButtonList has no valid options!", this);
            }
            else if (!isFocused) {
                isFocused = true;

                focusedList = this;

                if (fireEvent)
                    onGainFocus?.Invoke();

                if (resetIndexOnFocus)
                    selectedIndex = 0;

                // By default, start our selected index
                // at the beginning
                selectedIndex--;
                // Because the index was stepped back one, the forward search finds the first
                // usable button at or after the current index: with resetIndexOnFocus, 0 becomes
                // -1 and the search starts at 0.
                selectedIndex = GetNextButtonIndex(1);

                // If buttons exist, but failed to find a valid one, there is an issue
                if (selectedIndex < 0) Debug.LogError("ButtonList has no valid options!", this);

                firstFrame = true;

                // An explicit selectIndex takes precedence over the searched one and is not
                // checked for being active.
                SelectButton(selectIndex != -1 ? selectIndex : selectedIndex, forceSelection: true, fireEvent: fireEvent);
            } else {
                if (selectIndex == -1) return;

                // When the group is already focused, only a given index changes the selection,
                // clamped into range.
                SelectButton(Mathf.Clamp(selectIndex, 0, buttons.Count - 1), fireEvent: fireEvent);
            }
        }
        
        public void Focus(Button onButton) {
            // A button that isn't in the list gives -1, which Focus treats as no explicit choice.
            Focus(buttons.IndexOf(onButton));
        }

        /// <summary>
        /// Removes input focus from this SelectionList
        /// </summary>
        /// <param name="fireEvent">Send the event OnFocusLost.</param>
        public void LoseFocus(bool fireEvent = true) {
            if (!isFocused) return;

            isFocused = false;

            // We are relying on this being set to Null whenever dirty.
            focusedList = null;

            if (fireEvent)
                onLoseFocus?.Invoke();
        }

        public static void LoseFocusAll() {
            if (focusedList != null)
                focusedList.LoseFocus();
        }


        /// <summary>
        /// Disabling drops focus and fires onLoseFocus, so focusedList never points at a disabled
        /// group.
        /// </summary>
        private void OnDisable() {
            LoseFocus();
        }

        private void Update() {
            if (!isFocused) return;

            if (firstFrame) {
                firstFrame = false;
            }
        }

        public void ClickSelectedButtonIfReady() {
            if (!firstFrame) ClickSelectedButton();
        }
        
        
        public void ClickSelectedButton() {
            if (selectedButton is Button btn) {
                // Focus is dropped before the click handler runs, so the handler can focus another
                // group without triggering the already-focused error.
                if (loseFocusOnConfirm) LoseFocus();
                btn.onClick?.Invoke();
            }
        }

        /// <summary>
        /// Returns the next usable index in direction dir, or the current index when an edge is
        /// reached and wrapping is off. For example, with four buttons at index 3 and dir 1 with
        /// wrapping, the search starts at 0 and moves on to 1 if button 0 is inactive.
        /// </summary>
        int GetNextButtonIndex(int dir) {
            if (dir == 0) Debug.LogError("ButtonList: Next Button Index Direction cannot be Zero", this);
            int potential = selectedIndex + dir;

            if (potential < 0) {
                if (wrapSelection)
                    potential = buttons.Count - 1;
                else
                    return selectedIndex;
            } else if (potential >= buttons.Count) {
                if (wrapSelection)
                    potential = 0;
                else
                    return selectedIndex;
            }

            int start = potential;
            while (!buttons[potential].gameObject.activeInHierarchy || !buttons[potential].interactable) {
                // If the next button isn't active, go to the next one
                potential += dir;

                if (dir < 0 && potential < 0) { // Hit the start: wrap to the end, or stop here
                    if (!wrapSelection) return selectedIndex;
                    potential = buttons.Count - 1;
                }
                if (dir > 0 && potential >= buttons.Count) { // Hit the end: wrap to the start, or stop here
                    if (!wrapSelection) return selectedIndex;
                    potential = 0;
                }
                // Back where the search began, so no button is usable.
                if (potential == start)
                    return dir < 0 ? buttons.Count - 1 : 0;
            }


            return potential;
        }

        /// <summary>
        /// forceSelection makes Select and the event run even when the index is unchanged.
        /// </summary>
        void SelectButton(int index, bool forceSelection = false, bool fireEvent = true) {
            // Do nothing if same index, only update our index
            if (index == selectedIndex && !forceSelection)
                return;

            selectedIndex = index;

            buttons[selectedIndex].Select();
            
            if (fireEvent) {
                onChangeFocus?.Invoke();
            }
        }
        
        public void ReplaceFullList(List<Selectable> newList) {
            buttons = newList;
            if (isFocused) {
                if (buttons.Count == 0) {
                    LoseFocus();
                    return;
                }
                // Keeps the old index if it is still in range and otherwise takes the last button,
                // then selects it again because the Selectable at that index may have changed; the
                // index is not checked for being active.
                selectedIndex = Mathf.Clamp(selectedIndex, 0, buttons.Count-1);
                SelectButton(selectedIndex, forceSelection: true);
            }
        }

        /// <summary>
        /// Rebuilds the map from scratch with one entry per button index; inactive buttons neither
        /// get neighbours nor serve as one, so their entries stay at -1.
        /// </summary>
        public void BuildGridMap() {
            gridMap = new List<NavigationMap>();
            for (int i = 0; i < buttons.Count; i++) {
                NavigationMap m = new NavigationMap();
                m.index = i;
                gridMap.Add(m);
            }

            for (int i = 0; i < buttons.Count; i++) {
                if (!buttons[i].gameObject.activeInHierarchy) continue;

                NavigationMap map = gridMap[i];
                Vector2 selfPos = buttons[i].transform.position;

                for (int j = 0; j < buttons.Count; j++) {
                    if (i == j) continue;
                    if (!buttons[j].gameObject.activeInHierarchy) continue;

                    Vector2 iterPos = buttons[j].transform.position;
                    float deltaX = iterPos.x - selfPos.x;
                    float absoluteDeltaX = Mathf.Abs(deltaX);
                    float deltaY = iterPos.y - selfPos.y;
                    float absoluteDeltaY = Mathf.Abs(deltaY);

                    // An overlapping pair is only logged, and with both offsets zero it fits no
                    // direction.
                    if (absoluteDeltaX == 0 && absoluteDeltaY == 0)
                        Debug.LogError("Trying to build grid with overlapping buttons: " + buttons[i].name + " / " + buttons[j].name);

                    // The sign of the x offset decides left or right, and y decides up or down on
                    // its own, so one diagonal button can be both the right and the up neighbour.
                    if (iterPos.x > selfPos.x && map.right.IsCloser(deltaX, absoluteDeltaY)) {
                        map.right.dist = deltaX;
                        map.right.delta = absoluteDeltaY;
                        map.right.index = j;
                    }
                    else if (iterPos.x < selfPos.x && map.left.IsCloser(-deltaX, absoluteDeltaY)) {
                        map.left.dist = -deltaX;
                        map.left.delta = absoluteDeltaY;
                        map.left.index = j;
                    }
                    if (iterPos.y > selfPos.y && map.up.IsCloser(deltaY, absoluteDeltaX)) {
                        map.up.dist = deltaY;
                        map.up.delta = absoluteDeltaX;
                        map.up.index = j;
                    }
                    else if (iterPos.y < selfPos.y && map.down.IsCloser(-deltaY, absoluteDeltaX)) {
                        map.down.dist = -deltaY;
                        map.down.delta = absoluteDeltaX;
                        map.down.index = j;
                    }
                }
            }
        }
    }
}
