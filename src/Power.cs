/*
 * Once the picker has a selection, the picked player gains one voting power and the "Power"
 * status, then the event continues.
 */
using UnityEngine;
using UnityEngine.UI;

public class Power : Event {

    public override bool CanContinue() {
        return picker != null && picker.PicksMade();
    }

    public override void Continue() {
        Player player = picker.GetPickedPlayer();
        if (player != null) {
            GameManager.Singleton.AddVotingPower(player, 1);
            player.AddStatusEffect("Power");
        }
        base.Continue();
    }
}
