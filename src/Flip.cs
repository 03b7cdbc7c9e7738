/*
 * On init, tries to move the active player to the other faction and records which message to show.
 * Blue becomes Red with Infected, and Red becomes Blue with Cured. When SetFaction returns false,
 * no status is added and the Loyal message is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class Flip : Event
{
    string instructionKey;

    public override void Init()
    {
        Player activePlayer = GameManager.Singleton.activePlayer;

        // Any faction other than Blue goes down the path that flips to Blue.
        if (activePlayer.playerFaction == Faction.Blue)
        {
            if (activePlayer.SetFaction(Faction.Red))
            {
                activePlayer.AddStatusEffect("Infected");
                instructionKey = "RedMessage";
            }
            else
            {
                instructionKey = "LoyalMessage";
            }
        }
        else
        {
            if (activePlayer.SetFaction(Faction.Blue))
            {
                activePlayer.AddStatusEffect("Cured");
                instructionKey = "BlueMessage";
            }
            else
            {
                instructionKey = "LoyalMessage";
            }
        }

        base.Init();
    }

    protected override void UpdateText()
    {
        instructions = eventData[instructionKey].AsString;
        base.UpdateText();
    }
}
