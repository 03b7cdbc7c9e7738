/*
 * Shows a purchase popup for one pack, in a regular or sale form chosen once in Start from the
 * serialized date range. Buy and restore clicks block game input, show a waiting label and hand
 * the request to Purchaser.Singleton with BuyCallback. BuyCallback unblocks input, resets the
 * label and pulls up a success, nothing-restored or error tab. Update polls Purchaser every frame
 * and copies the regular and sale price strings into their labels once they are available.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPackPopup : MonoBehaviour
{
	[SerializeField]
	private string packID;

	[SerializeField]
	private string salePackID;

	[SerializeField]
	private Button buyButton;

	[SerializeField]
	private Button restoreButton;

	private Text buyButtonText;

	private PullTab tab;

	[SerializeField]
	private PullTab postBuyTab;

	[SerializeField]
	private Text priceText;

	[SerializeField]
	private GameObject salePriceTag;

	[SerializeField]
	private Text salePriceText;

	[SerializeField]
	private PullTab errorTab;

	[SerializeField]
	private PullTab nothingRestoredTab;

	[SerializeField]
	private GameObject regularDescription;

	[SerializeField]
	private GameObject saleDescription;

	/// <summary>
	/// Each Date must be a valid calendar day, since Start passes it to the DateTime constructor,
	/// which throws on values such as month 0.
	/// </summary>
	[System.Serializable]
	private struct Date
	{
		public int year;
		public int month;
		public int day;
	}

	[SerializeField]
	private Date saleStartDate;

	[SerializeField]
	private Date saleEndDate;

	public bool onSale = false;

	private void Start()
	{
		buyButtonText = buyButton.GetComponentInChildren<Text>();
		buyButton.onClick.AddListener(BuyPack);

		// The restore button is wired only on iPhone and in the Windows editor; on other platforms
		// its parent object is hidden.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.WindowsEditor)
		{
			restoreButton.onClick.AddListener(RestorePurchases);
		}
		else
		{
			restoreButton.transform.parent.gameObject.SetActive(false);
		}

		tab = GetComponentInChildren<PullTab>();

		// Start overwrites any serialized sale ID with packID plus the suffix "sale", so Update
		// and BuyPack use that derived ID.
		salePackID = packID + "sale";

		System.DateTime saleStart = new System.DateTime(saleStartDate.year, saleStartDate.month, saleStartDate.day);
		System.DateTime saleEnd = new System.DateTime(saleEndDate.year, saleEndDate.month, saleEndDate.day);
		// Both bounds are midnight at the start of their day, so with an end day D the sale stops
		// at 00:00 on D.
		onSale = System.DateTime.Now >= saleStart && System.DateTime.Now <= saleEnd;

		regularDescription.SetActive(!onSale);
		saleDescription.SetActive(onSale);
		salePriceTag.SetActive(onSale);

		UpdateText();
		Localizer.Singleton.OnLanguageChanged += UpdateText;
	}

	private void UpdateText()
	{
		buyButtonText.text = Localizer.Singleton.GetString("BuyButton");
	}

	private void BuyCallback(bool success, string message)
	{
		Debug.Log(message);
		// Input is unblocked whatever the result, so play goes on after a failure too.
		GameManager.Singleton.SetInputBlocked(false);
		if (success)
		{
			tab.SetUpState(true);
			postBuyTab.SetUpState(true);
		}
		else
		{
			// A failure whose message is exactly "NothingRestored" gets its own tab; every other
			// failure shows the generic error tab.
			if (message == "NothingRestored")
			{
				nothingRestoredTab.SetUpState(true);
			}
			else
			{
				errorTab.SetUpState(true);
			}
		}
		buyButtonText.text = Localizer.Singleton.GetString("BuyButton");
	}

	public void BuyPack()
	{
		buyButtonText.text = Localizer.Singleton.GetString("BuyButtonWaiting");
		GameManager.Singleton.SetInputBlocked(true);
		Purchaser.Singleton.BuyPack(onSale ? salePackID : packID, BuyCallback);
	}

	public void RestorePurchases()
	{
		buyButtonText.text = Localizer.Singleton.GetString("BuyButtonWaiting");
		GameManager.Singleton.SetInputBlocked(true);
		Purchaser.Singleton.RestorePurchases(BuyCallback);
	}

	private void Update()
	{
		// An empty string means no price is known yet, so the label keeps its current text; the
		// label is written only when its text differs.
		if (Purchaser.Singleton.GetProductPriceString(packID) != "" && priceText.text != Purchaser.Singleton.GetProductPriceString(packID))
		{
			priceText.text = Purchaser.Singleton.GetProductPriceString(packID);
		}
		if (Purchaser.Singleton.GetProductPriceString(salePackID) != "" && salePriceText.text != Purchaser.Singleton.GetProductPriceString(salePackID))
		{
			salePriceText.text = Purchaser.Singleton.GetProductPriceString(salePackID);
		}
	}
}
