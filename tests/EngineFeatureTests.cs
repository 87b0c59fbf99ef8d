/*
 * Checks single engine features without starting a game: focus and selection in SelectionGroup,
 * its navigation grid, link reporting in HoverText, alert timing in TextAlertView, and World's
 * timed freeze. Each test resets the engine loop, builds the objects it needs, and advances time
 * by frames or seconds through EngineLoop. SelectionGroup keeps a static focused list, so the test
 * that focuses two groups releases them all at the end.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BeastBreaker;
using BeastBreaker.Battle;
using BeastBreaker.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class EngineFeatureTests
    {
        /// <summary>
        /// The order in which buttons are added is their index in the group, and the position feeds
        /// the navigation grid.
        /// </summary>
        private static Button AddButton(SelectionGroup group, string name, Vector3 position)
        {
            var button = new GameObject(name).AddComponent<Button>();
            button.transform.SetParent(group.transform);
            button.transform.position = position;
            group.buttons.Add(button);
            return button;
        }

        [Fact]
        public void FocusSelectsFirstUsableButtonAndConfirmWaitsOneFrame()
        {
            EngineLoop.Reset();
            var events = new GameObject("EventSystem").AddComponent<EventSystem>();
            var group = new GameObject("Group").AddComponent<SelectionGroup>();
            // Of three buttons, one is inactive and one is not interactable, so only "Open" can be
            // selected.
            AddButton(group, "Hidden", Vector3.zero).gameObject.SetActive(false);
            AddButton(group, "Locked", Vector3.right).interactable = false;
            Button open = AddButton(group, "Open", Vector3.up);
            int clicks = 0;
            open.onClick.AddListener(() => clicks++);

            group.Focus();
            Assert.Same(open, group.selectedButton);
            Assert.Same(open.gameObject, events.currentSelectedGameObject);
            // A click asked for in the same frame as Focus is ignored.
            group.ClickSelectedButtonIfReady();
            Assert.Equal(0, clicks);

            EngineLoop.Frame();
            // One frame later the click goes through, and clicking also drops the group's focus.
            group.ClickSelectedButtonIfReady();
            Assert.Equal(1, clicks);
            Assert.False(group.isFocused);
            Assert.Null(SelectionGroup.focusedList);
        }

        [Fact]
        public void FocusWrapsPastUnusableEndsToTheUsableButton()
        {
            EngineLoop.Reset();
            new GameObject("EventSystem").AddComponent<EventSystem>();
            var group = new GameObject("Group").AddComponent<SelectionGroup>();
            Button first = AddButton(group, "First", Vector3.zero);
            Button middle = AddButton(group, "Middle", Vector3.right);
            Button last = AddButton(group, "Last", Vector3.up);
            // Focus(2) then LoseFocus leaves the group remembering index 2.
            group.Focus(2);
            group.LoseFocus();
            first.interactable = false;
            last.interactable = false;

            // From 2, which is now unusable, the search wraps past 0, also unusable, to 1.
            group.Focus();
            Assert.Same(middle, group.selectedButton);
        }

        [Fact]
        public void ReplacingAFocusedGroupsListSelectsTheNewButton()
        {
            EngineLoop.Reset();
            var events = new GameObject("EventSystem").AddComponent<EventSystem>();
            var group = new GameObject("Group").AddComponent<SelectionGroup>();
            AddButton(group, "Old", Vector3.zero);
            group.Focus();

            var replacement = new GameObject("New").AddComponent<Button>();
            // The replacement is not under the group, yet replacing the list of a focused group
            // selects it in the event system.
            group.ReplaceFullList(new List<Selectable> { replacement });
            Assert.Same(replacement.gameObject, events.currentSelectedGameObject);
        }

        [Fact]
        public void FocusingSecondGroupLogsErrorAndTakesFocus()
        {
            EngineLoop.Reset();
            var log = new List<string>();
            // Debug output goes into this list so the error line can be checked; the finally block
            // restores console output for later tests.
            Debug.output = log.Add;
            try
            {
                var first = new GameObject("First").AddComponent<SelectionGroup>();
                var second = new GameObject("Second").AddComponent<SelectionGroup>();
                AddButton(first, "A", Vector3.zero);
                AddButton(second, "B", Vector3.zero);
                first.Focus();
                second.Focus();
                Assert.Same(second, SelectionGroup.focusedList);
                Assert.Contains(log, line => line.StartsWith("Error: ButtonList: Trying to focus on Second"));
                // Clears the static focused list so later tests do not start with a focused group.
                SelectionGroup.LoseFocusAll();
            }
            finally
            {
                Debug.output = System.Console.WriteLine;
            }
        }

        [Fact]
        public void GridMapPrefersSmallerOffsetAcrossTheDirection()
        {
            EngineLoop.Reset();
            var group = new GameObject("Grid").AddComponent<SelectionGroup>();
            AddButton(group, "Origin", Vector3.zero);
            // Going right from the origin, this button is far but only 1 across; the other is 5
            // away but 3 across.
            AddButton(group, "FarStraight", new Vector3(10f, 1f));
            AddButton(group, "NearSlanted", new Vector3(5f, 3f));

            group.BuildGridMap();

            SelectionGroup.NavigationMap origin = group.gridMap[0];
            // Right picks index 1, because 1 across beats 3 across despite the longer distance.
            Assert.Equal(1, origin.right.index);
            // Up compares the across (x) offsets: 5 beats 10, so index 2.
            Assert.Equal(2, origin.up.index);
            // No button lies left of the origin, so the index is -1.
            Assert.Equal(-1, origin.left.index);
        }

        [Fact]
        public void HoverTextReportsTheLinkUnderThePointerWhileHovered()
        {
            EngineLoop.Reset();
            var textObject = new GameObject("Description");
            var rect = textObject.AddComponent<RectTransform>();
            // Size 130 by 20 at (65, 10) puts the text over x 0 to 130 and y 0 to 20.
            rect.sizeDelta = new Vector2(130f, 20f);
            rect.position = new Vector3(65f, 10f);
            var hover = textObject.AddComponent<HoverText>();
            hover.textField = textObject.AddComponent<TextMeshProUGUI>();
            var log = new List<string>();
            hover.onPointerEnterLink = address => log.Add("enter " + address);
            hover.onPointerExitLink = () => log.Add("exit");

            // The |P:Slash| marker comes back as the link address "PlayerAbilities/Slash" in the
            // assertion below.
            hover.SetText("Use |P:Slash| now");
            Input.SetMousePosition(new Vector3(55f, 10f));
            EngineLoop.Frame();
            // Without hovering, a pointer over the link reports nothing.
            Assert.Empty(log);

            // Once hovered, the next frame reports entering the link under x 55; moving to x 15
            // takes the pointer off it and reports exit.
            EventSystem.Hover(textObject);
            EngineLoop.Frame();
            Input.SetMousePosition(new Vector3(15f, 10f));
            EngineLoop.Frame();
            EventSystem.Hover(null);
            Assert.Equal(new[] { "enter PlayerAbilities/Slash", "exit" }, log);
        }

        [Fact]
        public void AlertTaskEndsBeforeItsAnimationAndANewerAlertKeepsItShown()
        {
            EngineLoop.Reset();
            var alertObject = new GameObject("Alert");
            alertObject.SetActive(false);
            var alert = alertObject.AddComponent<TextAlertView>();
            alert.textField = alertObject.AddComponent<TextMeshProUGUI>();
            // Size grows linearly from 0 to 1 while alpha stays at 1; the task waits 0.1 seconds
            // and the animation lasts 0.5.
            alert.sizeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            alert.alphaCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
            alert.awaitTime = 0.1f;
            alert.animTime = 0.5f;

            Task shown = alert.ShowAlert();
            EngineLoop.RunSeconds(0.1f);
            // The task finishes after the 0.1 second wait while the alert is still shown.
            Assert.True(shown.IsCompleted);
            Assert.True(alertObject.activeSelf);

            EngineLoop.RunSeconds(0.2f);
            // A second alert at 0.3 seconds restarts the animation; 0.3 seconds later the first
            // would have ended at 0.5 but the alert is still shown.
            alert.ShowAlert();
            EngineLoop.RunSeconds(0.3f);
            Assert.True(alertObject.activeSelf);
            EngineLoop.RunSeconds(0.25f);
            // 0.55 seconds into the second alert, past its 0.5 second animation, the alert is
            // hidden.
            Assert.False(alertObject.activeSelf);
            // The size curve ends at 1, leaving the font at its maximum size, checked to 3 decimal
            // places.
            Assert.Equal(alert.maxFontSize, alert.textField.fontSizeMax, 3);
        }

        [Fact]
        public void WaitUntilUnfrozenKeepsTheLongerTimedFreeze()
        {
            EngineLoop.Reset();
            new GameObject("World").AddComponent<World>();
            World.Freeze(0.5f);
            // The shorter freeze does not cut the 0.5 second freeze short.
            World.Freeze(0.2f);
            Task unfrozen = World.WaitUntilUnfrozen();

            EngineLoop.RunSeconds(0.4f);
            Assert.False(unfrozen.IsCompleted);
            // At 0.4 seconds time is still stopped; by 0.55 seconds the 0.5 second freeze is over.
            Assert.Equal(0f, World.timeScale);
            EngineLoop.RunSeconds(0.15f);
            Assert.True(unfrozen.IsCompleted);
        }
    }
}
