using System.Collections.Generic;
using BeastBreaker.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class EngineFeatureTests
    {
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
            AddButton(group, "Hidden", Vector3.zero).gameObject.SetActive(false);
            AddButton(group, "Locked", Vector3.right).interactable = false;
            Button open = AddButton(group, "Open", Vector3.up);
            int clicks = 0;
            open.onClick.AddListener(() => clicks++);

            group.Focus();
            Assert.Same(open, group.selectedButton);
            Assert.Same(open.gameObject, events.currentSelectedGameObject);
            group.ClickSelectedButtonIfReady();
            Assert.Equal(0, clicks);

            EngineLoop.Frame();
            group.ClickSelectedButtonIfReady();
            Assert.Equal(1, clicks);
            Assert.False(group.isFocused);
            Assert.Null(SelectionGroup.focusedList);
        }

        [Fact]
        public void FocusingSecondGroupLogsErrorAndTakesFocus()
        {
            EngineLoop.Reset();
            var log = new List<string>();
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
            AddButton(group, "FarStraight", new Vector3(10f, 1f));
            AddButton(group, "NearSlanted", new Vector3(5f, 3f));

            group.BuildGridMap();

            SelectionGroup.NavigationMap origin = group.gridMap[0];
            Assert.Equal(1, origin.right.index);
            Assert.Equal(2, origin.up.index);
            Assert.Equal(-1, origin.left.index);
        }
    }
}
