using UnityEngine;
using UnityEngine.UI;

public class EventDescriptionScreen : Screen
{
	public Text eventDescription;
  public Image eventImage;
  public GameObject publicLabel;
  private PropertyTable eventData;

	public override void Init()
	{
        // The active player and their event must be set before base.Init, which calls UpdateText
        // and reads that event data.
        GameManager.Singleton.PopNewActivePlayer();
        GameManager.Singleton.RollEventForActivePlayer();
        base.Init();
        screenTimeLimit = Globals.EVENT_DESC_TIME;

        //check if the event is hidden otherwise you cheat by loading the event name\sprite 
        string artworkName = eventData["Hidden"].AsBool ? "Hidden" : eventData.ID;
        Sprite img = Resources.Load("EventImages/" + artworkName, typeof(Sprite)) as Sprite;
        //load the image for the event
        if (img != null)
        {
            eventImage.sprite = img;
        }
  }

  protected override void UpdateText()
  {
    base.UpdateText();
    eventData = GameManager.Singleton.GetActivePlayerEventData();
    //If hidden has been marked as true this event is to be hidden from the other players.
    if (eventData["Hidden"].AsBool)
    {
      GameManager.Singleton.eventHeadingText.text = Localizer.Singleton.GetString("HiddenEventTitle");
      eventDescription.text = TextUtils.ReplacePlaceholders(Localizer.Singleton.GetString("HiddenEventDescription"), false);
    }
    else
    {
      GameManager.Singleton.eventHeadingText.text = eventData["Name"].AsString;
      eventDescription.text = TextUtils.ReplacePlaceholders(eventData["Description"].AsString, false);
    }

  }

  public override void Continue()
	{
		// The next screen is the prefab named by the event ID under Events/.
		nextScreen = Resources.Load("Events/" + eventData.ID, typeof(GameObject)) as GameObject;
		base.Continue();
	}
}
