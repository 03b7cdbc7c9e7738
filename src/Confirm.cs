/*
 * Switches to the InstructionsNew text when the active player's current faction differs from their
 * starting faction.
 */
using UnityEngine;
using UnityEngine.UI;

public class Confirm : Event
{
    protected override void UpdateText()
    {
        Player activePlayer = GameManager.Singleton.activePlayer;

        if (activePlayer.playerFaction != activePlayer.playerInitialFaction)
        {
            instructions = eventData["InstructionsNew"].AsString;
        }

        base.UpdateText();
    }
}
