/*
 * List row that shows one event table's name, description, banned state and public or hidden
 * markers, and shows its checkbox only while the start screen is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventListEntry : MonoBehaviour
{
	[SerializeField]
	private Text eventName;

	[SerializeField]
	private Text eventDescription;

	[SerializeField]
	private Button enabledCheck;

	[SerializeField]
	private Button checkBox;

	[SerializeField]
	private GameObject typePublic;

	[SerializeField]
	private GameObject typeHidden;

	public PropertyTable EventData
	{
		get;
		private set;
	}

	private void Awake()
	{
		GameManager.Singleton.StartScreenOpened += () => checkBox.gameObject.SetActive(true);
		GameManager.Singleton.GameStarted += () => checkBox.gameObject.SetActive(false);
	}

	public void SetEvent(PropertyTable eventData)
	{
		EventData = eventData;
		eventName.text = eventData["Name"].AsString.Replace("\n", " ");
		eventDescription.text = TextUtils.ReplacePlaceholders(eventData["Description"].AsString, true);
		// The enabled mark shows only for events that are not banned; SetEventBanned changes the
		// table but does not refresh this mark.
		enabledCheck.gameObject.SetActive(!EventData["Banned"].AsBool);

		typePublic.SetActive(EventData["Public"].AsBool);
		typeHidden.SetActive(EventData["Hidden"].AsBool);
	}

	public void SetEventBanned(bool banned)
	{
		EventData["Banned"].AsBool = banned;
	}
}
