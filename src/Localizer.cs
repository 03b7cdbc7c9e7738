/*
 * Loads one JSON string table per configured language from Resources, picks the active language
 * from the saved config or the system language, and serves translated strings and per-language
 * fonts. Awake fills locData and must run before any lookup; other code reaches it through the
 * static Singleton. Fallbacks go to index 0: a disabled language switches to it, and a missing or
 * empty string is looked up there. The font and material lookups map an asset found in any
 * language's slot to the same array's slot for the current language.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using SimpleJSON;

public class Localizer : MonoBehaviour
{
	public static Localizer Singleton;

	[SerializeField]
	private TextAsset stringDoc;

	/// <summary>
	/// The {0} is filled with each entry of languages to build the Resources path of that
	/// language's file.
	/// </summary>
	private string locFilePath = "Localization/Strings_{0}";
	private List<TextAsset> locFiles = new List<TextAsset>();

	[SerializeField]
	private string[] languages;

	/// <summary>
	/// Parallel to the language order: the position of Application.systemLanguage in this array
	/// becomes the current language index.
	/// </summary>
	[SerializeField]
    private SystemLanguage[] systemLanguages;

	/// <summary>
	/// Index into locData and into every font and material array; the serialized value stays in use
	/// when neither the saved setting nor the system language gives one.
	/// </summary>
	[SerializeField]
	private int currentLanguage;
	[SerializeField]
	private int[] disabledLanguages;

	/// <summary>
	/// One dictionary per language file that loaded; a missing file adds no entry, so the entries
	/// after it shift down by one.
	/// </summary>
	private List<Dictionary<string, string>> locData = new List<Dictionary<string, string>>();

	[Header("Fonts")]
	public Font[] headerFonts;
	public Font[] bodyFonts;
    public TMP_FontAsset[] tmpHeaderFonts;
    public TMP_FontAsset[] tmpBodyFonts;

	public Material[] tmpHeaderFontMaterials;
	public Material[] tmpHeaderShadowFontMaterials;
	public Material[] tmpBodyFontMaterials;

    private void Awake()
	{
		Singleton = this;

		for (int i = 0; i < languages.Length; i++)
		{
			string path = string.Format(locFilePath, languages[i]);
			TextAsset locFile = Resources.Load<TextAsset>(path);
			if (locFile != null)
			{
				JSONNode data = JSON.Parse(locFile.text);

				Dictionary<string, string> loc = new Dictionary<string, string>();

				foreach (KeyValuePair<string, JSONNode> entry in data.AsObject)
				{
					// The JSONNode value converts implicitly to its string form.
					loc.Add(entry.Key, entry.Value);
				}

				locData.Add(loc);
			}
		}

		int savedLanguageIndex = SaveData.Singleton.config.languageSetting;

		// A saved index at or past the end of systemLanguages is treated as unset (-1), so the
		// system language decides instead.
		if (savedLanguageIndex >= systemLanguages.Length)
			savedLanguageIndex = -1;

		if (savedLanguageIndex >= 0)
		{
			currentLanguage = savedLanguageIndex;
		}
		else
		{
			// If the system language is not in the list, currentLanguage keeps its serialized
			// value.
			int userLanguageIndex = System.Array.IndexOf(systemLanguages, Application.systemLanguage);
			if (userLanguageIndex >= 0)
			{
				currentLanguage = userLanguageIndex;
			}
		}

		// A disabled index falls back to language 0.
		if (System.Array.IndexOf(disabledLanguages, currentLanguage) != -1)
            currentLanguage = 0;

		// Writes the resolved choice back so the next launch starts from it.
		SaveData.Singleton.config.languageSetting = currentLanguage;
		SaveData.Singleton.SaveConfig();
	}

	public Dictionary<string, string> Strings
	{
		get
		{
			// Returns a copy, so callers can change it without touching the loaded table.
			return new Dictionary<string, string>(locData[currentLanguage]);
		}
	}

	public int CurrentLanguageIndex
	{
		get
		{
			return currentLanguage;
		}
	}

	public bool ContainsString(string key)
	{
		return locData[currentLanguage].ContainsKey(key);
	}

	/// <summary>
	/// Tries the current language first; a missing or empty value falls back to language 0, and a
	/// key absent from both returns an empty string.
	/// </summary>
	public string GetString(string key)
	{
		string str = string.Empty;

		if (locData[currentLanguage].ContainsKey(key))
		{
			str = locData[currentLanguage][key];
		}

		if (str == string.Empty)
		{
			if (locData[0].ContainsKey(key))
			{
				str = locData[0][key];
			}
		}

		return str;
	}

    public string[] GetLanguageNames()
    {
        List<string> languageNames = new List<string>();

        foreach (Dictionary<string, string> loc in locData)
        {
            // Every loaded table needs a LanguageName key, or the indexer throws
            // KeyNotFoundException.
            languageNames.Add(loc["LanguageName"]);
        }

        return languageNames.ToArray();
    }

    public event System.Action OnLanguageChanged;

	/// <summary>
	/// The index is used as given; subscribers are notified before the setting is saved.
	/// </summary>
	public void SelectLanguage(int languageIndex)
	{
		currentLanguage = languageIndex;
		if (OnLanguageChanged != null)
			OnLanguageChanged();

		SaveData.Singleton.config.languageSetting = currentLanguage;
		SaveData.Singleton.SaveConfig();
	}

	/// <summary>
	/// Finds which array holds the given material in any language slot and returns that array's
	/// entry for the current language; an unknown material comes back unchanged. Arrays are checked
	/// header, shadow, then body, so a material listed in more than one resolves by the first.
	/// </summary>
	public Material GetFontMaterial(Material currentFontMaterial)
	{
		if (System.Array.IndexOf(tmpHeaderFontMaterials, currentFontMaterial) != -1)
			return tmpHeaderFontMaterials[currentLanguage];
		if (System.Array.IndexOf(tmpHeaderShadowFontMaterials, currentFontMaterial) != -1)
			return tmpHeaderShadowFontMaterials[currentLanguage];
		if (System.Array.IndexOf(tmpBodyFontMaterials, currentFontMaterial) != -1)
			return tmpBodyFontMaterials[currentLanguage];
		return currentFontMaterial;
	}

    /// <summary>
    /// Same slot mapping as the material lookup, for TextMeshPro header and body fonts.
    /// </summary>
    public TMP_FontAsset GetFont(TMP_FontAsset currentFont)
    {
		if (System.Array.IndexOf(tmpHeaderFonts, currentFont) != -1)
			return tmpHeaderFonts[currentLanguage];
		if (System.Array.IndexOf(tmpBodyFonts, currentFont) != -1)
			return tmpBodyFonts[currentLanguage];
		return currentFont;
    }

	public Font GetFont(Font currentFont)
	{
		if (System.Array.IndexOf(headerFonts, currentFont) != -1)
			return headerFonts[currentLanguage];
		if (System.Array.IndexOf(bodyFonts, currentFont) != -1)
			return bodyFonts[currentLanguage];
		return currentFont;
	}
}
