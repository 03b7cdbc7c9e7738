/*
 * Ties the active player to another player chosen by a wrapping search from a random start index.
 * The active player's win condition is overridden to follow the target's, both players get
 * matching statuses, and the target is recorded on the GameManager. Because of the wrap, the
 * player just after the active one is twice as likely to be chosen: with 4 players and the active
 * one at index 2, starts 2 and 3 both pick index 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class Infatuation : Event
{
    [SerializeField]
    private Text targetInstructionText;
    [SerializeField]
    private Text targetText;

    public override void Init()
    {
        Player[] players = GameManager.Singleton.GetPlayers();

        // Any player can be the first choice; the loop needs another player to exist, or it never
        // ends.
        int randomPlayerIndex = Random.Range(0, players.Length);
        while(players[randomPlayerIndex] == GameManager.Singleton.activePlayer)
        {
            randomPlayerIndex = (randomPlayerIndex + 1) % players.Length;
        }

        Player targetPlayer = players[randomPlayerIndex];

        GameManager.Singleton.activePlayer.SetOverrideWinCondition(player => 
        {
            // HasWon is evaluated when the condition is checked, not at init, so it reflects the
            // target's state at that time.
            return targetPlayer.HasWon();
        });

        GameManager.Singleton.targetPlayer = targetPlayer;

        GameManager.Singleton.activePlayer.AddStatusEffect("Infatuation");
        GameManager.Singleton.targetPlayer.AddStatusEffect("InfatuationTarget");
        GameManager.Singleton.activePlayer.AddStatusTarget("Infatuation", targetPlayer);

        base.Init();
    }

    protected override void UpdateText()
    {
        // The target label is uppercased after placeholders are replaced.
        targetInstructionText.text = TextUtils.ReplacePlaceholders(eventData["TargetText"].AsString);
        targetText.text = TextUtils.ReplacePlaceholders(targetText.text).ToUpper();
        
        base.UpdateText();
    }
}
