/*
 * Once picks are made, stores the picked player, if any, as the game's hunter target and logs the
 * name before continuing.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hunter : Event
{
    public override bool CanContinue()
    {
        return picker != null && picker.PicksMade();
    }

    public override void Continue()
    {
        Player hunterTarget = picker.GetPickedPlayer();
        if (hunterTarget != null)
        {
            GameManager.Singleton.hunterTarget = hunterTarget;
            Debug.Log("Hunter Target is: " + GameManager.Singleton.hunterTarget.playerName);
        }
        base.Continue();
    }
}
