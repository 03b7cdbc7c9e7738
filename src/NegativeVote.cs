/*
 * Once the picker has a selection, the picked player is protected from the vote, then the event
 * continues normally.
 */
using UnityEngine;
using UnityEngine.UI;

public class NegativeVote : Event {

    public override bool CanContinue() {
        return picker != null && picker.PicksMade();
    }

    public override void Continue() {
        Player player = picker.GetPickedPlayer();
        if(player != null) {
            player.ProtectFromVote();
        }
        base.Continue();
    }
}
