/*
 * Continuing waits until the picker reports its picks made; the picked player, if any, is then
 * silenced and given the Brig status.
 */
using UnityEngine;
using UnityEngine.UI;

public class Brig : Event
{
    public override bool CanContinue()
    {
        return picker != null && picker.PicksMade();
    }

    public override void Continue()
    {
        Player brigTarget = picker.GetPickedPlayer();
        if (brigTarget != null)
        {
            GameManager.Singleton.SilencePlayer(brigTarget);
            brigTarget.AddStatusEffect("Brig");
        }
        base.Continue();
    }
}
