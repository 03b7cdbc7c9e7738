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
		// One button is made for each language name.
		var languages = Localizer.Singleton.GetLanguageNames();
		foreach (var language in languages)
		{
			var l = Instantiate(languageButton);
			l.transform.SetParent(listContainer, false);
			int index = System.Array.IndexOf(languages, language);
			l.GetComponentInChildren<LanguageButton>().index = index;
			l.GetComponentInChildren<Text>().text = language;
			l.GetComponentInChildren<Button>().onClick
				.AddListener(() =>
				{
					Localizer.Singleton.SelectLanguage(index);
				});
		}
    }
}
