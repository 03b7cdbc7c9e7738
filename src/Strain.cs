/*
 * After base initialization, the active player gets the "Strain" status and a win condition that
 * holds only for the player killed by the vote.
 */
using UnityEngine;
using UnityEngine.UI;

public class Strain : Event {

    public override void Init() {
        base.Init();
        GameManager.Singleton.activePlayer.SetOverrideWinCondition(
            player => GameManager.Singleton.voteKilledPlayer != null && GameManager.Singleton.voteKilledPlayer == player);
        GameManager.Singleton.activePlayer.AddStatusEffect("Strain");
    }
}
