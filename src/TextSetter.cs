/*
 * Fills a legacy Text or a TextMeshPro label with the localized string for stringTag, placeholders
 * replaced, and refreshes it when the language changes. When neither label is assigned, Start
 * falls back to components on the same object. It also adds a FontSetter unless that is disabled
 * or one is already present.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TextSetter : MonoBehaviour
{
    public string stringTag;
    [SerializeField]
    private Text text;
    [SerializeField]
    private TextMeshProUGUI tmpText;

    [SerializeField]
    private bool dontAddFontSetter;

    void Start()
    {
        if (text == null && tmpText == null)
        {
            text = GetComponent<Text>();
            if (text == null)
            {
                tmpText = GetComponent<TextMeshProUGUI>();
            }
        }

        UpdateText();
        Localizer.Singleton.OnLanguageChanged += UpdateText;

        if (!dontAddFontSetter && GetComponent<FontSetter>() == null)
        {
            gameObject.AddComponent<FontSetter>();
        }
    }

    private void OnDestroy()
    {
        // Removes the handler added in Start, so language changes no longer reach this label once
        // it is destroyed.
        Localizer.Singleton.OnLanguageChanged -= UpdateText;
    }

    private void UpdateText()
    {
        string localizedString = Localizer.Singleton.GetString(stringTag);
        localizedString = TextUtils.ReplacePlaceholders(localizedString);
        if (text != null)
        {
            text.text = localizedString;
        }
        if (tmpText != null)
        {
            tmpText.text = localizedString;
        }
    }
}
