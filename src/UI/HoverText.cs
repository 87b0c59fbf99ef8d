/*
 * Turns pipe-delimited markers in text into TextMeshPro link tags. While the pointer is over the
 * text, it checks every frame for the link under the pointer and reports entering and leaving
 * links through the two callbacks, passing the link's address.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Vo;

namespace BeastBreaker.UI {
    // Dynamically builds rich text links, and uses those links to swap the TMP object with hover text
    public class HoverText : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
        /// <summary>
        /// Caps the conversions per SetText; markers after the 25th stay as plain text.
        /// </summary>
        private const int MaxLinks = 25;
        
        public Action<string> onPointerEnterLink;
        public Action onPointerExitLink;
        
        public TextMeshProUGUI textField;

        private bool isHovering;

        private void Reset() {
            textField=GetComponent<TextMeshProUGUI>();
        }
        void Update() {
            if (!isHovering) return;
            
            // A null camera suits a Screen Space Overlay canvas, and -1 means no link is under the
            // pointer.
            int linkIndex = TMP_TextUtilities.FindIntersectingLink(textField, Input.mousePosition, null);
            SetLinkIndex(linkIndex);
        }

        private int onLinkIndex = -1;

        void SetLinkIndex(int setIndex) {
            // Fires exit for the old link before enter for the new one, and nothing when the index
            // is unchanged.
            if (setIndex == onLinkIndex) return;
            if (onLinkIndex != -1) onPointerExitLink?.Invoke();
            onLinkIndex = setIndex;
            if (onLinkIndex != -1) {
                TMP_LinkInfo info = textField.textInfo.linkInfo[onLinkIndex];
                onPointerEnterLink?.Invoke(info.GetLinkID());
            }
        }
        
        public void SetText(string text) {
            textField.text = CreateLinks(text);
            // Resetting to -1 keeps an index from the old text from being reused, and fires exit
            // if a link was hovered.
            SetLinkIndex(-1);
        }
        
        string CreateLinks(string text) {
            int catchSafety = 0;
            string t = text;
            int firstIndex = t.IndexOf('|');
            // For example, "Use |P:Dash| now" keeps Use and now and turns the marker into the word
            // Dash, linked to the address PlayerAbilities/Dash and wrapped in the hover colour.
            while (firstIndex != -1 && catchSafety < MaxLinks) {
                int secondIndex = t.IndexOf('|', firstIndex + 1);
                // An unpaired pipe ends the scan and leaves the rest untouched.
                if (secondIndex == -1) break;

                // Indices for the inner content
                int innerStart = firstIndex + 1;
                int innerLen = secondIndex - innerStart;
                
                string innerText = t.Substring(innerStart, innerLen);
                int colonIndex = innerText.IndexOf(':');
                if (colonIndex == -1) {
                    Debug.LogError("Trying to display link without proper address tag: " + innerText);
                    // Returns what has been converted so far, leaving this marker and any later
                    // ones raw.
                    return t;
                }
                string prefix = innerText.Substring(0, colonIndex);
                string linkText = innerText.Substring(colonIndex+1);
                string address = "";
                switch (prefix) {
                    case "P": address = "PlayerAbilities/" + linkText; break;
                    case "S": address = "StatusEffects/" + linkText; break;
                    case "W": address = "SpawnEffects/" + linkText; break;
                    default: 
                        Debug.LogWarning("Unrecognized link tag! " + innerText);
                        // An unknown prefix still becomes a link, with an empty address.
                        address = "";
                        break;
                }
                
                // Remove the whole thing
                t = t.Remove(firstIndex, innerLen+2);
                // Put the link text in the inner part
                t = t.Insert(firstIndex, $"<color=#{VoHelp.ColorToHex(VisualSettings.I.hoverColor)}>" +
                                         $"<link=\"{address}\">{linkText}</link>" + 
                                         $"</color>");
                // The search resumes where the replacement began, because the inserted tags have
                // shifted every later index.
                firstIndex = t.IndexOf('|', firstIndex);
                    
                catchSafety++;
            }
            return t;
        }
        
        public void OnPointerEnter(PointerEventData pointerData) {
            isHovering = true;
        }
        public void OnPointerExit(PointerEventData pointerData) {
            isHovering = false;
            SetLinkIndex(-1);
        }
    }
}
