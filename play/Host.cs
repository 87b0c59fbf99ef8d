/*
 * Host drives the game without a Unity player by turning each command line into simulated input.
 * That input can be a GUI or event-system click, a key or mouse press, a mouse position, typed
 * text, a hover or a context-menu call. It then steps the engine through EngineLoop.Frame. After
 * every frame it prints each visible, non-empty TMP_Text that is new or has changed since it was
 * last printed. shownTexts persists across commands, so unchanged text is never repeated. A failed
 * command prints a "? " line and runs no frames.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Play
{
    /// <summary>
    /// Plays the Unity player's part for one run: applies the player's commands as input, runs
    /// frames and prints each shown text when it changes.
    /// </summary>
    public class Host
    {
        /// <summary>Frames a command runs after its input: two seconds of game time.</summary>
        public const int FramesPerCommand = 120;

        /// <summary>
        /// The last text printed for each TMP_Text object; entries are never removed, so a text
        /// that hides and reappears unchanged is not printed again.
        /// </summary>
        private readonly Dictionary<TMP_Text, string> shownTexts = new Dictionary<TMP_Text, string>();
        private readonly Action<string> output;

        public Host(Action<string> output)
        {
            this.output = output;
        }

        /// <summary>
        /// Runs one command line; false if it was not understood.
        /// </summary>
        public bool Command(string line)
        {
            // At most two parts, the verb and the rest: "menu Boss Update" gives "menu" and "Boss
            // Update"; a blank line yields no words and runs no frames.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return true;
            string rest = words.Length > 1 ? words[1].Trim() : "";
            // Most commands run 120 frames after their input; aim, type, hover and unhover run
            // one, and wait runs the number it is given.
            int frames = FramesPerCommand;
            switch (words[0])
            {
                case "gui":
                    if (!GUI.ClickButton(rest)) return this.Fail($"no button '{rest}' on screen");
                    break;
                case "button":
                    // A Button matched by name or label comes first, otherwise an input field with
                    // that exact object name; the cast gives both sides of ?? the common
                    // Selectable type.
                    Selectable button = (Selectable)FindButton(rest) ?? Object.FindObjectsOfType<TMP_InputField>().FirstOrDefault(f => f.name == rest);
                    if (button == null || !EventSystem.Click(button)) return this.Fail($"no button '{rest}' to click");
                    break;
                case "key":
                    if (!Enum.TryParse(rest, true, out KeyCode key)) return this.Fail($"no key '{rest}'");
                    Input.PressKey(key);
                    break;
                case "aim":
                    if (Camera.main == null) return this.Fail("no camera is on");
                    // Two invariant-culture numbers, world x and y, projected through the main
                    // camera at z 0; "aim 2.5 -1" points the mouse at world point (2.5, -1).
                    float[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                    Input.SetMousePosition(Camera.main.WorldToScreenPoint(new Vector3(xy[0], xy[1], 0f)));
                    frames = 1;
                    break;
                case "click":
                    Input.PressMouseButton(0);
                    break;
                case "type":
                    if (!EventSystem.TypeText(rest)) return this.Fail("no input field is selected");
                    frames = 1;
                    break;
                case "hover":
                    GameObject target = FindObject(rest);
                    if (target == null) return this.Fail($"no object '{rest}'");
                    // The pointer rests on a UI element's centre (canvas units are screen pixels).
                    if (target.transform is RectTransform) Input.SetMousePosition(target.transform.position);
                    EventSystem.Hover(target);
                    frames = 1;
                    break;
                case "unhover":
                    EventSystem.Hover(null);
                    frames = 1;
                    break;
                case "wait":
                    // "wait 0" applies no input and runs no frames, yet still succeeds.
                    frames = int.Parse(rest, CultureInfo.InvariantCulture);
                    break;
                // Lists every visible text, changed or not, plus the last GUI button labels,
                // without running a frame or touching shownTexts.
                case "screen":
                    foreach (TMP_Text text in ShownTexts())
                    {
                        this.output($"  [{text.name}] {text.text}");
                    }
                    foreach (var guiButton in GUI.lastButtons)
                    {
                        this.output($"  [gui] {guiButton.label}");
                    }
                    return true;
                case "menu":
                    if (!RunContextMenu(rest)) return this.Fail($"no menu item '{rest}'");
                    this.output($"  ran {rest}");
                    break;
                default:
                    return this.Fail($"unknown command '{words[0]}'");
            }
            this.Run(frames);
            return true;
        }

        /// <summary>
        /// Output is checked after each single frame, so a text that changes twice within one
        /// command is printed twice.
        /// </summary>
        public void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                EngineLoop.Frame();
                this.PrintChangedTexts();
            }
        }

        private bool Fail(string message)
        {
            this.output("? " + message);
            return false;
        }

        private void PrintChangedTexts()
        {
            foreach (TMP_Text text in ShownTexts())
            {
                // Skipped only when this same object was already printed with identical content; a
                // new object or changed text is printed and remembered.
                if (this.shownTexts.TryGetValue(text, out string shown) && shown == text.text) continue;
                this.shownTexts[text] = text.text;
                this.output($"  [{text.name}] {text.text}");
            }
        }

        private static IEnumerable<TMP_Text> ShownTexts()
        {
            return Object.FindObjectsOfType<TMP_Text>().Where(t => t.isActiveAndEnabled && !string.IsNullOrEmpty(t.text) && IsVisible(t.gameObject));
        }

        private static bool IsVisible(GameObject go)
        {
            // Any CanvasGroup with alpha at or below 0 on the object or any ancestor hides it,
            // whatever the other groups hold.
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.alpha <= 0f) return false;
            }
            return true;
        }

        /// <summary>
        /// An active button whose name or label is the given text.
        /// </summary>
        public static Button FindButton(string label)
        {
            // The first match in FindObjectsOfType's order wins; a label matches only when it
            // equals the whole text of a child TMP_Text exactly.
            return Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == label || b.GetComponentsInChildren<TMP_Text>().Any(t => t.text == label));
        }

        public static GameObject FindObject(string name)
        {
            // Only objects that FindObjectsOfType returns are searched, so inactive objects are
            // never found.
            return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(go => go.name == name);
        }

        /// <summary>
        /// Runs a [ContextMenu] item of a component of the named object, as the editor's menu does:
        /// "OBJECT ITEM", where the item is the menu's text. Scripts the editor runs outside play
        /// mode ([ExecuteInEditMode], [ExecuteAlways]) run there, with Application.isPlaying false
        /// during the call, and their item "Update" is one editor update.
        /// </summary>
        private static bool RunContextMenu(string objectAndItem)
        {
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
            {
                // The object's full name plus a space must prefix the line, so names containing
                // spaces still work: "Boss Spawn Wave" on object "Boss" gives item "Spawn Wave".
                if (!objectAndItem.StartsWith(t.name + " ")) continue;
                string item = objectAndItem.Substring(t.name.Length + 1);
                foreach (MonoBehaviour behaviour in t.GetComponents<MonoBehaviour>())
                {
                    Type type = behaviour.GetType();
                    bool editMode = type.IsDefined(typeof(ExecuteInEditMode), true) || type.IsDefined(typeof(ExecuteAlways), true);
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        // A [ContextMenu] whose text equals the item, or, for edit-mode scripts
                        // only, a method literally named Update when the item is "Update".
                        if (method.GetCustomAttributes<ContextMenu>().Any(m => m.menuItem == item) || (editMode && item == "Update" && method.Name == item))
                        {
                            // isPlaying reads false only for edit-mode scripts during the call;
                            // the finally block restores true even if the method throws.
                            Application.isPlaying = !editMode;
                            try
                            {
                                method.Invoke(behaviour, null);
                            }
                            catch (TargetInvocationException e)
                            {
                                // An exception thrown inside the method is unwrapped and logged,
                                // and the item still counts as run.
                                Debug.LogException(e.InnerException);
                            }
                            finally
                            {
                                Application.isPlaying = true;
                            }
                            return true;
                        }
                    }
                }
            }
            // False when no object's name prefixes the line or no component on it has a matching
            // method.
            return false;
        }
    }
}
