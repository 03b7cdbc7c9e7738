using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The active player wins only when the random target is the one killed by vote.
/// </summary>
public class Grudge : Event
{
    [SerializeField]
    private Text targetInstructionText;
    [SerializeField]
    private Text targetText;

    public override void Init()
    {
        Player[] players = GameManager.Singleton.GetPlayers();

        // The start index is any player, and the walk wraps around. This needs at
        // least one player who is neither the active player nor an Ambassador, or it never ends.
        int randomPlayerIndex = Random.Range(0, players.Length);
        while (players[randomPlayerIndex] == GameManager.Singleton.activePlayer || players[randomPlayerIndex].HasStatusEffect("Ambassador"))
        {
            randomPlayerIndex = (randomPlayerIndex + 1) % players.Length;
        }

        Player targetPlayer = players[randomPlayerIndex];

        GameManager.Singleton.activePlayer.SetOverrideWinCondition(player =>
        {
            return GameManager.Singleton.voteKilledPlayer != null && GameManager.Singleton.voteKilledPlayer == targetPlayer;
        });

        GameManager.Singleton.targetPlayer = targetPlayer;

        GameManager.Singleton.activePlayer.AddStatusEffect("Grudge");
        GameManager.Singleton.targetPlayer.AddStatusEffect("GrudgeTarget");
        GameManager.Singleton.activePlayer.AddStatusTarget("Grudge", targetPlayer);

        base.Init();
    }

    protected override void UpdateText()
    {
        targetInstructionText.text = TextUtils.ReplacePlaceholders(eventData["TargetText"].AsString);
        // Expands placeholders in the label's own text, which relies on targetPlayer having been
        // set in Init.
        targetText.text = TextUtils.ReplacePlaceholders(targetText.text).ToUpper();

        base.UpdateText();
    }
}
