/*
 * Fills an entry with a player's last event: an image loaded from Resources, the player's name,
 * and a numbered title that is rebuilt when the language changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerEventEntry : MonoBehaviour {
    [SerializeField]
    private Image eventImage;
    [SerializeField]
    private Text playerName;
    [SerializeField]
    private Text eventName;

    private PropertyTable eventData;
    private int order;

    public void SetPlayer(Player player) {
        eventData = player.GetLastEvent();
        // Hidden events use the shared hidden image and the localized hidden title instead of
        // their own.
        string sprName = eventData["Hidden"].AsBool ? "Hidden" : eventData.ID;
        eventImage.sprite = Resources.Load("EventImages/" + sprName, typeof(Sprite)) as Sprite;
        // The number is the 1-based sibling position, captured once here, so later reordering does
        // not renumber the entry.
        order = transform.GetSiblingIndex() + 1;
        playerName.text = "- " + player.playerName;
        UpdateText();

        // Only SetPlayer subscribes, but OnDestroy always unsubscribes; removing a handler that
        // was never added leaves a C# event unchanged.
        Localizer.Singleton.OnLanguageChanged += UpdateText;
    }

    public void UpdateText() {
        // event title
        string thisEventName = eventData["Hidden"].AsBool ? Localizer.Singleton.GetString("HiddenEventTitle") : eventData["Name"].AsString;
        eventName.text = order + ". " + thisEventName;
    }

    public void OnDestroy() {
        Localizer.Singleton.OnLanguageChanged -= UpdateText;
    }
}
