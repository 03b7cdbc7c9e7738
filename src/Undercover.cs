/*
 * The picked player becomes targetPlayer. If their faction and checked faction are both Red, a
 * non-Red active player joins Red and gains the "Undercover" status.
 */
using UnityEngine;
using UnityEngine.UI;

public class Undercover : Event {
    public override bool CanContinue() {
        return picker != null && picker.PicksMade();
    }

    public override void Continue() {
        Player player = picker.GetPickedPlayer();
        if (player != null) {
            GameManager.Singleton.targetPlayer = player;
            // Both checks must hold, so a Red player whose checked faction is not Red triggers no
            // change.
            if (player.playerFaction == Faction.Red && player.CheckFaction() == Faction.Red) {
                if (GameManager.Singleton.activePlayer.playerFaction != Faction.Red) {
                    GameManager.Singleton.activePlayer.SetFaction(Faction.Red);
                    GameManager.Singleton.activePlayer.AddStatusEffect("Undercover");
                }
            }
        }
        base.Continue();
    }
}
