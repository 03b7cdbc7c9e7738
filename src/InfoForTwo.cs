using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Makes the picked player the target player.
/// </summary>
public class InfoForTwo : Event
{
    public override bool CanContinue()
    {
        return picker != null && picker.PicksMade();
    }

    public override void Continue()
    {
        Player playerToBeInfo = picker.GetPickedPlayer();
        // With no pick, the earlier target is kept.
        if (playerToBeInfo != null)
        {
            GameManager.Singleton.targetPlayer = playerToBeInfo;
        }
        base.Continue();
    }
}
