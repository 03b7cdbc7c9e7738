/*
 * Base for event screens. Awake turns on the player tag and event heading, fills in the default
 * event time limit and the waiting screen when they are unset, and loads the active player's event
 * data. UpdateText shows the instructions with placeholders replaced and sets the heading from the
 * Name entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class Event : Screen
{
    protected PropertyTable eventData;
    [SerializeField]
    private Text instructionText;

    protected string instructions = string.Empty;

    [SerializeField]
    private bool hasTimer = true;

    public void Awake()
    {
        hasPlayerTag = true;
        hasEventHeading = true;

        if (screenTimeLimit <= 0 && hasTimer)
        {
            screenTimeLimit = Globals.EVENT_TIME;
        }

        eventData = GameManager.Singleton.GetActivePlayerEventData();

        if (nextScreen == null)
        {
            nextScreen = GameManager.Singleton.eventWaitingScreen;
        }
    }
    
    protected override void UpdateText()
    {
        base.UpdateText();

        if (instructionText)
        {
            if (eventData.Contains("Instructions") || instructions != string.Empty)
            {
                // A nonempty instructions value set by a subclass takes precedence over the data's
                // Instructions entry.
                string instructionString = instructions != string.Empty ? instructions : eventData["Instructions"].AsString;
                instructionText.text = TextUtils.ReplacePlaceholders(instructionString);
            }
        }

        if (eventData.Contains("Name"))
        {
            GameManager.Singleton.eventHeadingText.text = eventData["Name"].AsString;
        }
    }
}
