/*
 * When at least two players are picked, the target becomes the first pick, unless the second pick
 * checks as Red, in which case the second becomes the target.
 */
using UnityEngine;
using UnityEngine.UI;

public class Detector : Event
{
    public override bool CanContinue()
    {
        return picker != null && picker.PicksMade();
    }

    public override void Continue()
    {
        Player[] detectorTargets = picker.GetPickedPlayers();

        if (detectorTargets.Length > 1)
        {
            GameManager.Singleton.targetPlayer = detectorTargets[0];
            
            if (detectorTargets[1].CheckFaction() == Faction.Red)
            {
                GameManager.Singleton.targetPlayer = detectorTargets[1];
            }
        }
        base.Continue();
    }
}
