/*
 * Once picks are made, records the picked player, if any, as the game's target player before the
 * screen continues.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoForTwo : Event
{
    public override bool CanContinue()
    {
        return picker != null && picker.PicksMade();
    }

    public override void Continue()
    {
        Player pickedPlayer = picker.GetPickedPlayer();
        if (pickedPlayer != null)
        {
            GameManager.Singleton.targetPlayer = pickedPlayer;
        }
        base.Continue();
    }
}
