/*
 * Sets up the ambassador event: on init the active player gains the Ambassador status, and every
 * player is shown the WorksFor text from the event data.
 */
using UnityEngine;
using UnityEngine.UI;

public class Ambassador : Event
{
    [SerializeField]
    private Text TheInstructions;
    [SerializeField]
    private Text worksFor;

    private PropertyTable ambassadorEvent;
    public override void Init()
    {
        base.Init();

        ambassadorEvent = GameManager.Singleton.GetActivePlayerEventData();

        GameManager.Singleton.activePlayer.AddStatusEffect("Ambassador");

        if (GameManager.Singleton.activePlayer.playerFaction == Faction.Red)
        {
            // Only Red players get these virus instructions; other players keep whatever text the
            // label already holds.
            TheInstructions.text = ambassadorEvent["VirusInstructions"].AsString;
            TheInstructions.text = TextUtils.ReplacePlaceholders(TheInstructions.text);
        }

        worksFor.text = ambassadorEvent["WorksFor"].AsString;
    }
}
