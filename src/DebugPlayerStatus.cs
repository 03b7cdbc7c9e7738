/*
 * Debug list variant showing each player's name and status text, colored human for the Blue
 * faction and infected otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPlayerStatus : DebugPlayerList
{
    protected override void UpdateEntry(GameObject entry, Player player)
    {
        entry.GetComponent<Text>().text = player.playerName + "\n" + player.GetStatusText();
        entry.GetComponent<Text>().color = player.playerFaction == Faction.Blue ? GameManager.Singleton.humanColor : GameManager.Singleton.infectedColor;
    }
}
