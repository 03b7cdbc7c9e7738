/*
 * Exchanges factions between the active player and the picked player, but only when neither has
 * the "Loyal" status.
 */
using UnityEngine;
using UnityEngine.UI;

public class Swap : Event {
    public override bool CanContinue() {
        return picker != null && picker.PicksMade();
    }

    public override void Continue() {
        Player targetPlayer = picker.GetPickedPlayer();
        if(targetPlayer != null) {
            if (!GameManager.Singleton.activePlayer.HasStatusEffect("Loyal") && !targetPlayer.HasStatusEffect("Loyal")) {
                // Status effects mark only a real change. Same-faction pairs still pass through
                // SetFaction but get no tags.
                if (GameManager.Singleton.activePlayer.playerFaction != targetPlayer.playerFaction) {
                    GameManager.Singleton.activePlayer.AddStatusEffect("Swap");
                    targetPlayer.AddStatusEffect("SwapTarget");
                }
                // The target's faction is saved first because the next line overwrites it.
                Faction targetFaction = targetPlayer.playerFaction;
                targetPlayer.SetFaction(GameManager.Singleton.activePlayer.playerFaction);
                GameManager.Singleton.activePlayer.SetFaction(targetFaction);
            }
        }
        base.Continue();
    }
}
