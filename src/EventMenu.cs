/*
 * Builds the event selection menu in Start: for each event set flagged as a pack, a name tab, a
 * layout of entries and a spacer, then one button for each set flagged as a preset. Clicking an
 * entry shows it in the selected-event panel and moves a single shared indicator under it. Presets
 * and the ban button both change the "Banned" flag on event tables held by GameManager. Update
 * redraws the ban button and image alpha every frame from the selected event's ownership and ban
 * state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EventMenu : MonoBehaviour
{
	[Header("Presets")]

	[SerializeField]
	private GameObject buyDescription;

	[SerializeField]
	private RectTransform presetLayout;

	[SerializeField]
	private GameObject presetButton;

	[Header("Events")]

	[SerializeField]
	private RectTransform eventLayout;

	[SerializeField]
	private GameObject packTab;

	[SerializeField]
	private GameObject spacer;

	[SerializeField]
	private GameObject bottomSpacer;

	[SerializeField]
	private GameObject packLayout;

	[SerializeField]
	private GameObject eventEntry;

	[Header("Selected Event")]

	[SerializeField]
	private Text selectedEventName;

	[SerializeField]
	private Text selectedEventDescription;

	[SerializeField]
	private Image selectedEventImage;

	[SerializeField]
	private float bannedEventAlpha;

	[SerializeField]
	private GameObject banButton;
	private Text banButtonText;
	private PropertyTable selectedEvent;
	private List<PresetButton> presetButtons = new List<PresetButton>();

	[SerializeField]
	private GameObject selectionIndicatorPrefab;
	private GameObject selectionIndicator;

	private void Start()
	{
		List<PropertyTable> eventSetData = GameManager.Singleton.eventSetData;
		Dictionary<string, List<string>> eventSets = GameManager.Singleton.eventSets;

		// One indicator instance is reparented under whichever entry is selected, so only one
		// entry shows it.
		selectionIndicator = Instantiate(selectionIndicatorPrefab);

		foreach (var es in eventSetData)
		{
			if (!es["IsPack"].AsBool)
				continue;

			GameObject tab = Instantiate(packTab);
			tab.GetComponentInChildren<Text>().gameObject.AddComponent<TextSetter>().stringTag = "EventSetName-" + es.ID;
			tab.transform.SetParent(eventLayout, false);

			GameObject pack = Instantiate(packLayout);
			pack.transform.SetParent(eventLayout, false);

			foreach (var eventName in eventSets[es.ID])
			{
				PropertyTable ev = GameManager.Singleton.GetEventData(eventName);

				GameObject newEventEntry = Instantiate(eventEntry);
				newEventEntry.transform.SetParent(pack.transform, false);

				newEventEntry.GetComponent<SetMenuButton>().SetItemData(ev.ID, SetMenuButton.ItemType.Event);

				PropertyTable closureEventData = ev;
				newEventEntry.GetComponentInChildren<Button>().onClick
					.AddListener(() =>
				{
					SelectEvent(closureEventData);
					selectionIndicator.transform.SetParent(newEventEntry.transform, false);
				});

				// The first entry of the first pack becomes the initial selection.
				if (selectedEvent == null)
				{
					SelectEvent(ev);
					selectionIndicator.transform.SetParent(newEventEntry.transform, false);
				}
			}

			GameObject space = Instantiate(spacer);
			space.transform.SetParent(eventLayout, false);
		}

		GameObject bottomSpace = Instantiate(bottomSpacer);
		bottomSpace.transform.SetParent(eventLayout, false);

		// Forces layout sizes to be computed now instead of on a later frame.
		LayoutRebuilder.ForceRebuildLayoutImmediate(eventLayout);

		PropertyTable[] eventData = GameManager.Singleton.EventData;

		// Create event presets

		foreach (var es in eventSetData)
		{
			if (!es["IsPreset"].AsBool)
				continue;

			GameObject presetEntryObj = Instantiate(presetButton);
			presetEntryObj.transform.SetParent(presetLayout, false);

			TextSetter text = presetEntryObj.GetComponentInChildren<TextSetter>();
			if (text != null)
			{
				text.stringTag = "EventSetName-" + es.ID;
			}
			
			PropertyTable closurePreset = es;
			var presetButtonComponent = presetEntryObj.GetComponent<PresetButton>();
			presetEntryObj.GetComponentInChildren<Button>().onClick
				.AddListener(() =>
				{
					// Applying a preset bans every event, then unbans only the events listed in
					// that preset's set, and highlights just the clicked preset button.
					foreach (var ev in eventData)
					{
						ev["Banned"].AsBool = true;
					}

					foreach (var eventName in eventSets[closurePreset.ID])
					{
						GameManager.Singleton.GetEventData(eventName)["Banned"].AsBool = false;
					}

					foreach (var preset in presetButtons)
					{
						preset.SetSelected(preset == presetButtonComponent);
					}
				});
			presetButtons.Add(presetButtonComponent);
		}

		banButton.GetComponentInChildren<Button>().onClick.AddListener(ToggleSelectedEventBan);
		banButtonText = banButton.GetComponentInChildren<Text>();

		// Redrawing the selected event picks up strings in the new language.
		Localizer.Singleton.OnLanguageChanged += () => SelectEvent(selectedEvent);
	}

	private void Update()
	{
		if (selectedEvent != null)
		{
			bool owned = GameManager.Singleton.HasPurchasedEvent(selectedEvent);
			bool banned = selectedEvent["Banned"].AsBool;

			// Until "Pack01" is bought, the ban button is hidden and the buy description shown,
			// whatever event is selected.
			if (!GameManager.Singleton.HasBoughtPack("Pack01"))
			{
				banButton.SetActive(false);
				buyDescription.SetActive(true);
			}
			else
			{
				banButton.SetActive(true);
				buyDescription.SetActive(false);
				if (!owned)
				{
					banButtonText.text = Localizer.Singleton.GetString("EventBuy");
				}
				else
				{
					banButtonText.text = banned ? Localizer.Singleton.GetString("EventEnable") : Localizer.Singleton.GetString("EventDisable");
				}
			}

			// Example: a banned or unowned event gets alpha bannedEventAlpha, and an owned,
			// enabled one gets full alpha 1; the colour channels are kept.
			selectedEventImage.color = new Color(selectedEventImage.color.r, selectedEventImage.color.g, selectedEventImage.color.b, banned || !owned ? bannedEventAlpha : 1);
		}
	}

	public void SelectEvent(PropertyTable newSelectedEvent)
	{
		selectedEvent = newSelectedEvent;
		selectedEventName.text = selectedEvent["Name"].AsString.Replace("\n", " ");
		string description = string.Empty;
		if (selectedEvent["Hidden"].AsBool)
		{
			description += Localizer.Singleton.GetString("EventHidden") + " - ";
		}
		description += TextUtils.ReplacePlaceholders(selectedEvent["Description"].AsString, true);
		selectedEventDescription.text = description;

		// If no sprite exists under EventImages for this ID, the previous image stays.
		var sprite = Resources.Load<Sprite>("EventImages/" + selectedEvent.ID);
		if (sprite != null)
		{
			selectedEventImage.sprite = sprite;
		}
	}

	public void ToggleSelectedEventBan()
	{
		if (selectedEvent != null)
		{
			if (GameManager.Singleton.HasPurchasedEvent(selectedEvent))
			{
				selectedEvent["Banned"].AsBool = !selectedEvent["Banned"].AsBool;
				// A manual ban change no longer matches any preset, so every preset highlight is
				// cleared.
				foreach (var preset in presetButtons)
				{
					preset.SetSelected(false);
				}
			}
			else
			{
				// Unowned events instead pull up this menu's tab and open the buy popup.
				GetComponentInChildren<PullTab>().SetUpState(true);
				GameManager.Singleton.OpenBuyPopup();
			}
		}
	}
}
