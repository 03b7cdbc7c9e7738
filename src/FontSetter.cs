/*
 * Replaces the font of a legacy Text or a TextMeshPro label with the one the localizer returns for
 * it. This happens once at start and again on every language change. Start subscribes UpdateFont,
 * and OnDestroy removes that subscription.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FontSetter : MonoBehaviour {
    [SerializeField]
    private Text text = null;
    [SerializeField]
    private TextMeshProUGUI tmpText = null;

    private void Start () {
        // Text is preferred here; TextMeshProUGUI is looked up only when the object has no Text
        // component.
        if (text == null && tmpText == null) {
            text = GetComponent<Text>();
            if (text == null) {
                tmpText = GetComponent<TextMeshProUGUI>();
            }
        }
        UpdateFont();
        Localizer.Singleton.OnLanguageChanged += UpdateFont;
    }

    private void OnDestroy() {
        Localizer.Singleton.OnLanguageChanged -= UpdateFont;
    }

    private void UpdateFont() {
        if (text != null) {
            text.font = Localizer.Singleton.GetFont(text.font);
        }

        if (tmpText != null) {
            // The shared material is read before the font is replaced, so the localizer maps the
            // material that was in use before the swap.
            Material material = tmpText.fontSharedMaterial;
            tmpText.font = Localizer.Singleton.GetFont(tmpText.font);
            tmpText.fontMaterial = Localizer.Singleton.GetFontMaterial(material);
        }
    }
}
