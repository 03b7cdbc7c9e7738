/*
 * Builds a button for each displayable status and shows the chosen one's name, description and
 * icon. Statuses that are not in the list are redirected through their "ReferTo" field to a status
 * that is, and a single indicator is reparented under the selected row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReferenceMenu : MonoBehaviour
{
	[Header("Layout")]
	[SerializeField]
	private RectTransform statusLayout;

	[SerializeField]
	private GameObject statusEntry;

	[Header("Selected Status")]
	[SerializeField]
	private Text selectedStatusName;

	[SerializeField]
	private Text selectedStatusDescription;

	[SerializeField]
	private Image selectedStatusImage;

	[SerializeField]
	private GameObject selectionIndicatorPrefab;
	private GameObject selectionIndicator;

	private PropertyTable selectedStatus;

	private Dictionary<PropertyTable, Transform> statusEntries = new Dictionary<PropertyTable, Transform>();

	private void Start()
	{
		selectionIndicator = Instantiate(selectionIndicatorPrefab);
		PropertyTable[] statusData = GameManager.Singleton.StatusData;
		foreach (var status in statusData)
		{
			// Statuses without a description, or flagged DoNotDisplay, get no row.
			if (!status.Contains("Description") || status["DoNotDisplay"].AsBool)
				continue;

			GameObject entry = Instantiate(statusEntry);
			statusEntries.Add(status, entry.transform);
			entry.transform.SetParent(statusLayout, false);

			// A missing icon leaves the row's image sprite null.
			var sprite = Resources.Load<Sprite>("StatusIcons/" + status.ID);
			entry.GetComponentInChildren<Image>().sprite = sprite;

			PropertyTable closureStatus = status;
			entry.GetComponentInChildren<Button>().onClick
				.AddListener(() =>
				{
					SelectStatus(closureStatus);
				});

			// The first row built becomes the initial selection.
			if (selectedStatus == null)
			{
				SelectStatus(status);
			}
		}

		LayoutRebuilder.ForceRebuildLayoutImmediate(statusLayout);
	}

	public void SelectStatus(PropertyTable status)
	{
		// Example: a status absent from the list is replaced by the status its "ReferTo" names; if
		// that one is absent too, nothing changes.
		if (!statusEntries.ContainsKey(status))
		{
			PropertyTable main = GameManager.Singleton.GetStatusData(status["ReferTo"].AsString);
			if (!statusEntries.ContainsKey(main))
			{
				return;
			}
			selectedStatus = main;
		}
		else
		{
			selectedStatus = status;
		}
		selectedStatusName.text = selectedStatus["Name"].AsString;
		selectedStatusDescription.text = selectedStatus["Description"].AsString;
		selectedStatusImage.sprite = Resources.Load<Sprite>("StatusIcons/" + selectedStatus.ID);

		selectionIndicator.transform.SetParent(statusEntries[selectedStatus], false);
	}
}
