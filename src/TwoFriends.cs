/*
 * Picks two players other than the active one who share an initial faction and stores them as
 * targetPlayer and targetPlayer2 for placeholder text in UpdateText.
 */
using UnityEngine;
using UnityEngine.UI;

public class TwoFriends : Event {
	[SerializeField]
	private Text targets;

	[SerializeField]
	private Text targetInstructions;

	public override void Init() {
		Player[] players = GameManager.Singleton.GetRandomizedPlayerList();
		GameManager.Singleton.targetPlayer = null;
		for (int i = 0; i < players.Length; ++i) {
			if (players[i] == GameManager.Singleton.activePlayer) {
				continue;
			}
			// A candidate qualifies only if its initial team has another member besides the
			// candidate and the active player. On the active player's own team the count must
			// exceed 2 (a team of 3 leaves one partner). On the other team it must exceed 1.
			if (players[i].CheckInitialFaction() == GameManager.Singleton.activePlayer.CheckInitialFaction() && GameManager.Singleton.GetApparentInitialTeamCount(players[i].CheckInitialFaction()) > 2 || players[i].CheckInitialFaction() != GameManager.Singleton.activePlayer.CheckInitialFaction() && GameManager.Singleton.GetApparentInitialTeamCount(players[i].CheckInitialFaction()) > 1) {
				GameManager.Singleton.targetPlayer = players[i];
				break;
			}
		}
		GameManager.Singleton.targetPlayer2 = null;
		for (int i = 0; i < players.Length; ++i) {
			if (players[i] == GameManager.Singleton.activePlayer) {
				continue;
			}
			if (players[i] == GameManager.Singleton.targetPlayer) {
				continue;
			}
			// The second pick must share the first target's initial faction. If there is no first
			// target, it stays null.
			if (GameManager.Singleton.targetPlayer != null && players[i].CheckInitialFaction() == GameManager.Singleton.targetPlayer.CheckInitialFaction()) {
				GameManager.Singleton.targetPlayer2 = players[i];
				break;
			}
		}
		base.Init();
	}

	protected override void UpdateText() {
		targets.text = TextUtils.ReplacePlaceholders(targets.text, false);
		targetInstructions.text = Localizer.Singleton.GetString("TargetTwoFriends");
		base.UpdateText();
	}	
}
