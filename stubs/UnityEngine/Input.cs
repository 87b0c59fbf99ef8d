// Stand-in for UnityEngine.Input and the immediate-mode GUI's buttons: the host (play/ or a test)
// moves the mouse and presses keys and buttons, and a press is seen only during the next frame.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<object> pending = new HashSet<object>();
        private static readonly HashSet<object> down = new HashSet<object>();

        /// <summary>In screen pixels from the bottom left.</summary>
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(button);

        /// <summary>Host: moves the mouse now, in screen pixels from the bottom left.</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        /// <summary>Host: the key reads as pressed during the next frame only.</summary>
        public static void PressKey(KeyCode key) => pending.Add(key);

        /// <summary>Host: the mouse button (0 left, 1 right) reads as pressed during the next frame only.</summary>
        public static void PressMouseButton(int button) => pending.Add(button);

        [ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.frameStart.Add(() =>
            {
                down.UnionWith(pending);
                pending.Clear();
            });
            EngineLoop.frameEnd.Add(down.Clear);
            EngineLoop.reset.Add(() =>
            {
                pending.Clear();
                down.Clear();
                mousePosition = Vector3.zero;
            });
        }
    }

    public static class GUI
    {
        private static List<(string label, Rect rect)> drawn = new List<(string, Rect)>();

        /// <summary>Host: the buttons OnGUI drew in the last frame, with their rects.</summary>
        public static IReadOnlyList<(string label, Rect rect)> lastButtons { get; private set; } = new List<(string, Rect)>();

        /// <summary>
        /// True in the frame a left click falls inside position, which runs from the top left of the
        /// screen (the mouse runs from the bottom left).
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            drawn.Add((text, position));
            Vector3 mouse = Input.mousePosition;
            return Input.GetMouseButtonDown(0) && position.Contains(new Vector2(mouse.x, Screen.height - mouse.y));
        }

        /// <summary>Host: points the mouse at the middle of the last drawn button labelled label and clicks; false if none was drawn.</summary>
        public static bool ClickButton(string label)
        {
            foreach (var button in lastButtons)
            {
                if (button.label != label) continue;
                Input.SetMousePosition(new Vector3(button.rect.center.x, Screen.height - button.rect.center.y));
                Input.PressMouseButton(0);
                return true;
            }
            return false;
        }

        [ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.frameEnd.Add(() =>
            {
                lastButtons = drawn;
                drawn = new List<(string, Rect)>();
            });
            EngineLoop.reset.Add(() =>
            {
                drawn.Clear();
                lastButtons = new List<(string, Rect)>();
            });
        }
    }
}
