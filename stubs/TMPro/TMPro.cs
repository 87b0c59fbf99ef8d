// Stand-in for TextMesh Pro (TMPro): text components as data holders, their link tags parsed from
// the rich text, and link picking that lays the visible characters evenly in one line across the
// text's rect.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";

        public string text
        {
            get { return this.m_text; }
            set { this.m_text = value ?? ""; }
        }

        [field: SerializeField] public float fontSize { get; set; } = 36f;
        [field: SerializeField] public float fontSizeMax { get; set; } = 72f;

        /// <summary>The layout of the current text: its visible characters and links.</summary>
        public TMP_TextInfo textInfo => new TMP_TextInfo(this.m_text);
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Selectable
    {
        [field: SerializeField] public string text { get; set; } = "";
    }

    public class TMP_TextInfo
    {
        /// <summary>Visible characters: the text without its tags.</summary>
        public readonly int characterCount;
        public readonly int linkCount;
        public readonly TMP_LinkInfo[] linkInfo;

        internal TMP_TextInfo(string text)
        {
            var links = new List<TMP_LinkInfo>();
            string openId = null;
            int openStart = 0;
            for (int i = 0; i < text.Length; i++)
            {
                int close = text[i] == '<' ? text.IndexOf('>', i) : -1;
                if (close < 0)
                {
                    this.characterCount++;
                    continue;
                }
                string tag = text.Substring(i + 1, close - i - 1);
                if (tag.StartsWith("link="))
                {
                    openId = tag.Substring(5).Trim('"', '\'');
                    openStart = this.characterCount;
                }
                else if (tag == "/link" && openId != null)
                {
                    links.Add(new TMP_LinkInfo(openId, openStart, this.characterCount - openStart));
                    openId = null;
                }
                i = close;
            }
            this.linkInfo = links.ToArray();
            this.linkCount = this.linkInfo.Length;
        }
    }

    public struct TMP_LinkInfo
    {
        private readonly string id;
        public readonly int linkTextfirstCharacterIndex;
        public readonly int linkTextLength;

        internal TMP_LinkInfo(string id, int first, int length)
        {
            this.id = id;
            this.linkTextfirstCharacterIndex = first;
            this.linkTextLength = length;
        }

        public string GetLinkID() => this.id;
    }

    public static class TMP_TextUtilities
    {
        /// <summary>
        /// The index in textInfo.linkInfo of the link under position (screen pixels), with the
        /// visible characters spread evenly in one line across the text's rect; -1 if none.
        /// </summary>
        public static int FindIntersectingLink(TMP_Text text, Vector3 position, Camera camera)
        {
            var rectTransform = text.transform as RectTransform;
            if (rectTransform == null || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, position, camera, out Vector2 local)) return -1;
            Rect rect = rectTransform.rect;
            TMP_TextInfo info = text.textInfo;
            if (!rect.Contains(local) || info.characterCount == 0) return -1;
            int index = Mathf.Min((int)((local.x - rect.xMin) / rect.width * info.characterCount), info.characterCount - 1);
            for (int i = 0; i < info.linkCount; i++)
            {
                TMP_LinkInfo link = info.linkInfo[i];
                if (index >= link.linkTextfirstCharacterIndex && index < link.linkTextfirstCharacterIndex + link.linkTextLength) return i;
            }
            return -1;
        }
    }
}
