/*
 * Shows the active player's name in the shared event heading after base setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoleGuardScreen : Screen
{
    public override void Init()
    {
        base.Init();

        GameManager.Singleton.eventHeadingText.text = GameManager.Singleton.activePlayer.playerName;
    }
}
