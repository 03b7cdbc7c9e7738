/*
 * Debug list variant showing each player's name above the ID of their last event, left blank when
 * there is none.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugPlayerEvents : DebugPlayerList
{
    protected override void UpdateEntry(GameObject entry, Player player)
    {
        
            var eventString = player.GetLastEvent() != null ? player.GetLastEvent()["ID"].AsString: string.Empty;
        entry.GetComponent<Text>().text = player.playerName + "\n" + eventString;
    }
}
