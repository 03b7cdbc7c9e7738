// Stand-in for TextMesh Pro's TMPro namespace: TMP_FontAsset, TMP_Text and TextMeshProUGUI holding text, font and materials.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : Object
    {
        public Material material { get; set; }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected Material m_sharedMaterial;
        [SerializeField] protected float m_fontSize = 36;

        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public TMP_FontAsset font { get => m_fontAsset; set { m_fontAsset = value; if (value != null && value.material != null) m_sharedMaterial = value.material; } }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public virtual Material fontSharedMaterial { get => m_sharedMaterial; set => m_sharedMaterial = value; }
        /// <summary>
        /// Unlike TextMesh Pro, which makes a per-object material instance here, this stub reads
        /// and writes the shared material.
        /// </summary>
        public virtual Material fontMaterial { get => m_sharedMaterial; set => m_sharedMaterial = value; }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
