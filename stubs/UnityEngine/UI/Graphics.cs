// Stand-in for Unity's UnityEngine.UI graphics: Graphic, MaskableGraphic, Text (plain text measure), Image; plus UnityEngine's TextGenerator (one line per '\n').
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;
        public static Material defaultGraphicMaterial => s_DefaultMaterial ??= new Material { name = "Default UI Material" };

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public virtual Material material { get => m_Material != null ? m_Material : defaultGraphicMaterial; set => m_Material = value; }
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] bool m_Maskable = true;
        public bool maskable { get => m_Maskable; set => m_Maskable = value; }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_BestFit;
        TextGenerator m_Generator;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
        public bool resizeTextForBestFit { get => m_BestFit; set => m_BestFit = value; }
        public TextGenerator cachedTextGenerator => m_Generator ??= new TextGenerator();

        // Plain measure: half the font size per character of the longest line, 1.2 font sizes per line.
        public virtual float preferredWidth
        {
            get { int longest = 0; foreach (var line in m_Text.Split('\n')) longest = Math.Max(longest, line.Length); return longest * m_FontSize * 0.5f; }
        }
        public virtual float preferredHeight => m_Text.Length == 0 ? 0 : m_Text.Split('\n').Length * m_FontSize * 1.2f;

        public TextGenerationSettings GetGenerationSettings(Vector2 extents) =>
            new TextGenerationSettings { font = m_Font, fontSize = m_FontSize, textAnchor = m_Alignment, resizeTextForBestFit = m_BestFit, generationExtents = extents, color = color };
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] bool m_PreserveAspect;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Type type { get => m_Type; set => m_Type = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
    }
}

namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public Font font;
        public Color color;
        public int fontSize;
        public TextAnchor textAnchor;
        public bool resizeTextForBestFit;
        public Vector2 generationExtents;
    }

    public struct UILineInfo
    {
        public int startCharIdx;
        public int height;
        public float topY;
    }

    // No layout: one line per '\n', each starting after its newline.
    public sealed class TextGenerator
    {
        readonly List<UILineInfo> m_Lines = new List<UILineInfo>();
        public IList<UILineInfo> lines => m_Lines;
        public int lineCount => m_Lines.Count;

        /// <summary>
        /// Only fontSize is read from the settings, and topY stays 0 on every line. Unity's
        /// generator wraps text to generationExtents and places each line. Here lineCount is just
        /// one plus the number of newlines, so "a\nb" gives 2 whatever the width.
        /// </summary>
        public bool Populate(string str, TextGenerationSettings settings)
        {
            m_Lines.Clear();
            m_Lines.Add(new UILineInfo { startCharIdx = 0, height = settings.fontSize });
            for (int i = 0; str != null && i < str.Length; i++)
                if (str[i] == '\n') m_Lines.Add(new UILineInfo { startCharIdx = i + 1, height = settings.fontSize });
            return true;
        }
    }
}
