/*
 * Once the picker has a selection, the picked player is moved to the active player's faction (Red
 * if the active player is Red, Blue for any other faction). The "Injection" status is added only
 * when SetFaction reports success.
 */
using UnityEngine;
using UnityEngine.UI;

public class Injection : Event {

    public override bool CanContinue() {
        return picker != null && picker.PicksMade();
    }

    public override void Continue() {
        Player player = picker.GetPickedPlayer();
        if (player != null) {
            if (GameManager.Singleton.activePlayer.playerFaction == Faction.Red) {
                if (player.SetFaction(Faction.Red)) {
                    player.AddStatusEffect("Injection");
                }
            } else {
                if (player.SetFaction(Faction.Blue)) {
                    player.AddStatusEffect("Injection");
                }
            }
        }
        base.Continue();
    }
}
