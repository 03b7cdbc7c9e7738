/*
 * Chooses two targets for the active player from a shuffled list: any other player, then one whose
 * checked faction differs from the first. Both are stored on GameManager so UpdateText can fill
 * placeholders. If either faction has no apparent members, no targets are chosen and the text
 * switches to an all-same-team message.
 */
using UnityEngine;
using UnityEngine.UI;

public class OneOfTwo : Event {
	
	[SerializeField]
	private Text targets;

	[SerializeField]
	private Text targetInstructions;

	public override void Init() {
        // With an apparent count of zero on one side, no opposite pair can exist, so targets are
        // left as they were.
        if(GameManager.Singleton.GetApparentFactionCount(Faction.Blue) == 0 || GameManager.Singleton.GetApparentFactionCount(Faction.Red) == 0) {
            base.Init();
            return;
        }
		Player[] players = GameManager.Singleton.GetRandomizedPlayerList();
		for (int i = 0; i < players.Length; ++i) {
			if (players[i] != GameManager.Singleton.activePlayer) {
				GameManager.Singleton.targetPlayer = players[i];
				break;
			}
		}
		// Cleared first so a failed search leaves null, which UpdateText checks for.
		GameManager.Singleton.targetPlayer2 = null;
		for (int i = 0; i < players.Length; ++i) {
			if (players[i] == GameManager.Singleton.activePlayer) {
				continue;
			}
			if (players[i] == GameManager.Singleton.targetPlayer) {
				continue;
			}
			if (players[i].CheckFaction() != GameManager.Singleton.targetPlayer.CheckFaction()) {
				GameManager.Singleton.targetPlayer2 = players[i];
				break;
			}
		}
		base.Init();
	}
    protected override void UpdateText() {
        // No opposite-faction partner was found, so the remember text is used instead.
        if (GameManager.Singleton.targetPlayer2 == null) {
            instructions = eventData["RememberText"].AsString;
        }
        targets.text = TextUtils.ReplacePlaceholders(targets.text, false);
		targetInstructions.text = Localizer.Singleton.GetString("TargetOneOfTwo");
        // Checked after the placeholder pass so these entries replace both the target list and its
        // instructions.
        if (GameManager.Singleton.GetApparentFactionCount(Faction.Blue) == 0 || GameManager.Singleton.GetApparentFactionCount(Faction.Red) == 0) {
            instructions = eventData["AllSameTeam"].AsString;
            targetInstructions.text = string.Empty;
            targets.text = eventData["AllSameTeamTarget"].AsString;
        }
        base.UpdateText();
	}
}
