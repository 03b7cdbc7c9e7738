/*
 * Builds the undercover result text from the active player's event table, with placeholders
 * filled, and rebuilds it on language changes through UpdateText.
 */
using UnityEngine;
using UnityEngine.UI;

public class UndercoverResultScreen : Screen
{
    [SerializeField] private Text instructions;

    [SerializeField] private GameObject factionSprite;

    protected override void UpdateText()
    {
        base.UpdateText();

        var infoEvent = GameManager.Singleton.GetActivePlayerEventData();

        // When the target's playerFaction differs from his CheckFaction result, the lying text is
        // shown and the faction sprite hidden. Otherwise Blue picks ResultsMI6 and any other
        // faction ResultsKGB.
        if (GameManager.Singleton.targetPlayer.playerFaction != GameManager.Singleton.targetPlayer.CheckFaction())
        {
            instructions.text = infoEvent["ResultsLying"].AsString;
            factionSprite.SetActive(false);
        }
        else
        {
            instructions.text = GameManager.Singleton.targetPlayer.playerFaction == Faction.Blue
                ? infoEvent["ResultsMI6"].AsString
                : infoEvent["ResultsKGB"].AsString;
        }

        instructions.text = TextUtils.ReplacePlaceholders(instructions.text, false);
    }
}
