// Stand-in for TextMeshPro: text components that keep their text, font and size settings.
// A text change marks the text dirty and renders it once (Rebuild), as TextMeshPro does.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft, Center }
    public enum TextOverflowModes { Overflow, Ellipsis }

    public class TMP_FontAsset : Object
    {
        public readonly HashSet<char> characters = new HashSet<char>();
        public TMP_FontAsset(string name, string characters) { this.name = name; this.characters.UnionWith(characters); }
        /// <summary>
        /// Fallback fonts are never searched and tryAddCharacter is ignored here, unlike
        /// TextMeshPro.
        /// </summary>
        public bool HasCharacter(char character, bool searchFallbacks, bool tryAddCharacter) => characters.Contains(character);
    }

    public abstract class TMP_Text : Graphic
    {
        protected string m_text = "";
        protected float m_fontSize = 36f, m_fontSizeBase = 36f, m_fontSizeMin = 18f, m_fontSizeMax = 72f;
        public TMP_FontAsset font;
        public Vector4 margin;
        public bool enableWordWrapping = true, enableAutoSizing;
        public TextAlignmentOptions alignment;
        public TextOverflowModes overflowMode;
        // The size at which the text was last drawn.
        public float renderedFontSize;

        public virtual string text
        {
            get => m_text;
            set { m_text = value ?? ""; SetVerticesDirty(); }
        }
        public float fontSize { get => m_fontSize; set { m_fontSize = m_fontSizeBase = value; SetVerticesDirty(); } }
        public float fontSizeMin { get => m_fontSizeMin; set => m_fontSizeMin = value; }
        public float fontSizeMax { get => m_fontSizeMax; set => m_fontSizeMax = value; }
        public RectTransform rectTransform => (RectTransform)transform;

        public void SetAllDirty() => SetVerticesDirty();
        /// <summary>
        /// The text is drawn at once on each change here, whereas TextMeshPro only queues a rebuild
        /// for the next canvas update.
        /// </summary>
        public void SetVerticesDirty() => Rebuild();
        public void Rebuild() => GenerateTextMesh();

        protected virtual void GenerateTextMesh() { }
    }

    // Draws in its own override of GenerateTextMesh, as TextMeshPro does.
    public class TextMeshProUGUI : TMP_Text
    {
        protected override void GenerateTextMesh() =>
            renderedFontSize = enableAutoSizing ? Mathf.Max(m_fontSizeMin, Mathf.Min(m_fontSize, m_fontSizeMax)) : m_fontSize;
    }

    public class TMP_InputField : MonoBehaviour
    {
        string m_Text = "";
        public TMP_Text textComponent;
        public int stringPosition;
        public string text
        {
            get => m_Text;
            set => SetTextWithoutNotify(value);
        }
        public void SetTextWithoutNotify(string input)
        {
            m_Text = input ?? "";
            if (textComponent != null) textComponent.text = m_Text;
        }
    }

    public class TMP_Dropdown : MonoBehaviour
    {
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public int value;
        public TMP_Text captionText;
        public void RefreshShownValue()
        {
            if (captionText != null && value < options.Count) captionText.text = options[value].text;
        }
    }
}
