// Stand-in for UnityEngine.EventSystems: the current EventSystem and its selected object, and the
// pointer as the host moves it: clicks on Buttons, enter and exit sent to the objects' handlers,
// text typed into the selected input field.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();
        private static List<GameObject> hovered = new List<GameObject>();

        public static EventSystem current => systems.Count > 0 ? systems[0] : null;

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => this.currentSelectedGameObject = selected;

        private void OnEnable() => systems.Add(this);
        private void OnDisable() => systems.Remove(this);

        [ModuleInitializer]
        internal static void Hook()
        {
            EngineLoop.reset.Add(() =>
            {
                systems.Clear();
                hovered.Clear();
            });
        }

        /// <summary>
        /// Host: clicks selectable as the pointer would. If it is active, enabled and interactable
        /// and its CanvasGroups let the pointer reach it, it becomes the selected object and, if a
        /// Button, its onClick runs; false if not.
        /// </summary>
        public static bool Click(Selectable selectable)
        {
            if (selectable == null || !selectable.isActiveAndEnabled || !selectable.IsInteractable() || !CanvasGroup.Allow(selectable.gameObject, false)) return false;
            if (current != null) current.SetSelectedGameObject(selectable.gameObject);
            try
            {
                if (selectable is Button button) button.onClick.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return true;
        }

        /// <summary>
        /// Host: moves the pointer onto target (null: off everything). As in Unity, target and
        /// its parents are entered: objects left get OnPointerExit, objects newly entered get
        /// OnPointerEnter, each from the innermost up. A CanvasGroup that blocks raycasts hides target.
        /// </summary>
        public static void Hover(GameObject target)
        {
            var chain = new List<GameObject>();
            if (target != null && target.activeInHierarchy && CanvasGroup.Allow(target, false))
            {
                for (Transform t = target.transform; t != null; t = t.parent)
                {
                    chain.Add(t.gameObject);
                }
            }
            var data = new PointerEventData(current);
            List<GameObject> left = hovered.Except(chain).ToList();
            List<GameObject> entered = chain.Except(hovered).ToList();
            hovered = chain;
            Send<IPointerExitHandler>(left, handler => handler.OnPointerExit(data));
            Send<IPointerEnterHandler>(entered, handler => handler.OnPointerEnter(data));
        }

        private static void Send<T>(List<GameObject> objects, Action<T> call)
        {
            foreach (GameObject go in objects)
            {
                if (go == null) continue;
                foreach (T handler in go.GetComponents<T>())
                {
                    if (!(handler is Behaviour behaviour) || !behaviour.isActiveAndEnabled) continue;
                    try
                    {
                        call(handler);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        /// <summary>
        /// Host: types text into the selected input field, replacing what it held (a field selects
        /// all its text when it is selected); false if no interactable input field is selected.
        /// </summary>
        public static bool TypeText(string text)
        {
            GameObject selected = current != null ? current.currentSelectedGameObject : null;
            TMP_InputField field = selected != null ? selected.GetComponent<TMP_InputField>() : null;
            if (field == null || !field.isActiveAndEnabled || !field.IsInteractable()) return false;
            field.text = text;
            return true;
        }
    }
}
