/*
 * Lists the events of the current game's deck and rebuilds the list from scratch each time
 * GameManager raises GameSeeded. The rebuild clears old rows and makes a grid for normal events.
 * When any event is hidden, it also adds a placeholder "Hidden" table at the front of the deck
 * plus a banner section with its own grid. Each row selects its event into the detail panel, and
 * the first row built starts selected. Update then forces one layout rebuild after each seed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class EventReference : MonoBehaviour
{
	[SerializeField]
	private RectTransform eventListParent;

	[SerializeField]
	private GameObject eventListEntry;

	[SerializeField]
	private GameObject gridLayout;

	[SerializeField]
	private GameObject hiddenAgendaBanner;

	[SerializeField]
	private GameObject spacer;

	[Header("Selected Event")]

	[SerializeField]
	private Text selectedEventName;

	[SerializeField]
	private Text selectedEventDescription;

	[SerializeField]
	private Image selectedEventImage;

	[SerializeField]
	private GameObject selectedIndicatorPrefab;

	private PropertyTable selectedEvent;
	private GameObject selectedIndicator;
	private Dictionary<PropertyTable, Transform> eventEntries = new Dictionary<PropertyTable, Transform>();
	private List<PropertyTable> eventDeck;

	private bool hasRebuilt = false;

	private void Awake()
	{
		// Without an assigned parent, rows go under this object's own RectTransform.
		if (eventListParent == null)
		{
			eventListParent = transform as RectTransform;
		}

		selectedIndicator = Instantiate(selectedIndicatorPrefab);
		GameManager.Singleton.GameSeeded += () =>
		{
			// The indicator is moved out of the list first so that destroying the old rows does
			// not destroy it.
			selectedIndicator.transform.SetParent(transform, false);
			foreach (Transform t in eventListParent)
			{
				Destroy(t.gameObject);
			}
			selectedEvent = null;
			eventEntries = new Dictionary<PropertyTable, Transform>();

			var normalEventGrid = Instantiate(gridLayout).transform;
			normalEventGrid.SetParent(eventListParent, false);

			// A copy, so inserting the placeholder leaves GameManager's deck unchanged.
			eventDeck = new List<PropertyTable>(GameManager.Singleton.EventDeck);

			Transform hiddenEventGrid = null;

			// Check if there are hidden events, add to separate section
			var hasHidden = eventDeck.Any(eventTable => eventTable["Hidden"].AsBool);
			if (hasHidden)
			{
				var hiddenVirtualEvent = new PropertyTable("Hidden");
				hiddenVirtualEvent["OverrideNameKey"].AsString = "HiddenEventTitle";
				hiddenVirtualEvent["OverrideDescriptionKey"].AsString = "HiddenEventDescription";
				eventDeck.Insert(0, hiddenVirtualEvent);

				var secretGridSpacer = Instantiate(spacer);
				secretGridSpacer.transform.SetParent(eventListParent, false);

				var secretGridBanner = Instantiate(hiddenAgendaBanner);
				secretGridBanner.transform.SetParent(eventListParent, false);

				var secretGridSpacer2 = Instantiate(spacer);
				secretGridSpacer2.transform.SetParent(eventListParent, false);

				hiddenEventGrid = Instantiate(gridLayout).transform;
				hiddenEventGrid.SetParent(eventListParent, false);
			}

			foreach (var eventTable in eventDeck)
			{
				GameObject eventListEntryObj = Instantiate(eventListEntry);

				eventEntries.Add(eventTable, eventListEntryObj.transform);

				// Hidden events go to the hidden grid, which exists only when hasHidden is true.
				var slot = eventTable["Hidden"].AsBool ? hiddenEventGrid : normalEventGrid;
				eventListEntryObj.transform.SetParent(slot, false);
				eventListEntryObj.GetComponent<SetMenuButton>().alwaysEnabled = true;
				eventListEntryObj.GetComponent<SetMenuButton>().overrideNameKey = eventTable["OverrideNameKey"].AsString;
				eventListEntryObj.GetComponent<SetMenuButton>().SetItemData(eventTable.ID, SetMenuButton.ItemType.Event);

				PropertyTable closureEventData = eventTable;
				eventListEntryObj.GetComponentInChildren<Button>().onClick.AddListener(() => SelectEvent(closureEventData));

				// With hidden events the placeholder sits at index 0, so it becomes the initial
				// selection.
				if (selectedEvent == null)
				{
					SelectEvent(eventTable);
				}
			}

			// Cleared so Update rebuilds the layout on the next frame, after the new rows exist.
			hasRebuilt = false;
		};

		Localizer.Singleton.OnLanguageChanged += () =>
		{
			if (selectedEvent != null)
			{
				SelectEvent(selectedEvent);
			}
		};
	}

	private void Update()
	{
		if (!hasRebuilt)
		{
			LayoutRebuilder.ForceRebuildLayoutImmediate(eventListParent);
			hasRebuilt = true;
		}
	}

	public void SelectEvent(PropertyTable eventData)
	{
		selectedEvent = eventData;
		// A non-empty override key is looked up in Localizer; otherwise the table's own name is
		// shown.
		selectedEventName.text = selectedEvent["OverrideNameKey"].AsString != ""
			? Localizer.Singleton.GetString(selectedEvent["OverrideNameKey"].AsString)
			: selectedEvent["Name"].AsString;

		string description = string.Empty;
		if (selectedEvent["Hidden"].AsBool)
		{
			description += Localizer.Singleton.GetString("EventHidden") + " - ";
		}
		// The description override is chosen by whether the key exists at all, not by whether it
		// is empty.
		description += TextUtils.ReplacePlaceholders(selectedEvent.Contains("OverrideDescriptionKey")
			? Localizer.Singleton.GetString(selectedEvent["OverrideDescriptionKey"].AsString)
			: selectedEvent["Description"].AsString, true);
		selectedEventDescription.text = description;

		var sprite = Resources.Load<Sprite>("EventImages/" + selectedEvent.ID);
		if (sprite != null)
		{
			selectedEventImage.sprite = sprite;
		}

		// eventData must be one of the rows built at the last seed, or the dictionary lookup
		// throws.
		selectedIndicator.transform.SetParent(eventEntries[eventData], false);
	}

	public void SelectEvent(string id)
	{
		// Finds the first deck entry with this ID; no match leaves the selection unchanged.
		foreach (var eventTable in eventDeck)
		{
			if (eventTable.ID == id)
			{
				SelectEvent(eventTable);
				break;
			}
		}
	}
}
