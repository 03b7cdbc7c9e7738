/*
 * Fills a two-player info result screen from the active player's event table, choosing its texts
 * and faction sprite by whether the target's and the active player's CheckFaction results match.
 */
using UnityEngine;
using UnityEngine.UI;

public class InfoForTwoResults : Screen
{
    [SerializeField] private Text instructions;

    [SerializeField] private Text target;
    [SerializeField] private Text worksFor;
    [SerializeField] private Image factionSprite;

    private PropertyTable infoEvent;

    public override void Init()
    {
        base.Init();

        infoEvent = GameManager.Singleton.GetActivePlayerEventData();

        instructions.text = infoEvent["ExtraInstructions"].AsString;
        instructions.text = TextUtils.ReplacePlaceholders(instructions.text, false);

        // Matching factions make the sprite follow that shared faction: Blue gets the human DNA
        // sprite and any other faction the virus one. A mismatch always shows the virus sprite.
        if (GameManager.Singleton.targetPlayer.CheckFaction() == GameManager.Singleton.activePlayer.CheckFaction())
        {
            target.text = infoEvent["both"].AsString;
            worksFor.text = infoEvent["work"].AsString;
            factionSprite.sprite = GameManager.Singleton.activePlayer.CheckFaction() == Faction.Blue ? GameManager.Singleton.humanDnaSprite : GameManager.Singleton.virusDnaSprite;
        }
        else
        {
            target.text = infoEvent["oneRed"].AsString;
            worksFor.text = infoEvent["works"].AsString;
            factionSprite.sprite = GameManager.Singleton.virusDnaSprite;
        }
    }
}
