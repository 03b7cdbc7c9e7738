/*
 * Once picks are made, the picked player, if any, receives a vote from the active player before
 * the screen continues.
 */
using UnityEngine;
using UnityEngine.UI;

public class EarlyVote : Event
{
    public override bool CanContinue()
    {
        return picker != null && picker.PicksMade();
    }

    public override void Continue()
    {
        Player playerToVoteOn = picker.GetPickedPlayer();
        if (playerToVoteOn != null)
        {
            GameManager.Singleton.VoteForPlayer(playerToVoteOn, GameManager.Singleton.activePlayer);
        }
        base.Continue();
    }
}
