/*
 * Shows the result of a detector event. The text comes from the active player's event data and
 * depends on the target player's faction: Blue gets ResultsMI6 and any other faction gets
 * ResultsKGB.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetectorResult : Screen
{
	[SerializeField]
    private Text Instructions;

    protected override void UpdateText()
    {
        PropertyTable eventData = GameManager.Singleton.GetActivePlayerEventData();
        //Blue Player --> MI6 Results
        if(GameManager.Singleton.targetPlayer.CheckFaction() == Faction.Blue)
        {
        Instructions.text = eventData["ResultsMI6"].AsString;
        }
        //RedSpy Player --> KGB Results
        else 
        {
        Instructions.text = eventData["ResultsKGB"].AsString;
        }
        // Placeholders are replaced after the text is chosen, so the same step covers both
        // variants.
        Instructions.text = TextUtils.ReplacePlaceholders(Instructions.text, false);
        //set the screen text and call base.UpdateText
        GameManager.Singleton.eventHeadingText.text = eventData["Name"].AsString;
        base.UpdateText();
    }

}
