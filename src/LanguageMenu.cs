/*
 * Builds one button for each language name from Localizer; clicking a button selects that language
 * by its index.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class LanguageMenu : MonoBehaviour
{
	[SerializeField]
	private GameObject languageButton;

	[SerializeField]
	private Transform listContainer;

	private void Start()
	{
		var languages = Localizer.Singleton.GetLanguageNames();
		foreach (var language in languages)
		{
			var button = Instantiate(languageButton);
			button.transform.SetParent(listContainer, false);
			// IndexOf returns the first match, so two identical names would share one index.
			int index = System.Array.IndexOf(languages, language);
			button.GetComponentInChildren<LanguageButton>().index = index;
			button.GetComponentInChildren<Text>().text = language;
			button.GetComponentInChildren<Button>().onClick
				.AddListener(() =>
				{
					Localizer.Singleton.SelectLanguage(index);
				});
		}
    }
}
