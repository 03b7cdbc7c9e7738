/*
 * Sets a random player other than the active one as GameManager's target before running base
 * initialization.
 */
using UnityEngine;
using UnityEngine.UI;

public class OneRandom : Event {

	[SerializeField]
	private Image statusImage;

    private int index;

    public override void Init() {
        Player[] players = GameManager.Singleton.GetRandomizedPlayerList();
        // There is no break, so the last non-active player in the shuffled list wins. If every
        // player is the active one, index keeps its previous value.
        for(int i = 0; i < players.Length; ++i) {
            if(players[i] != GameManager.Singleton.activePlayer) {
                index = i;
            }
        }
        GameManager.Singleton.targetPlayer = players[index];
        base.Init();
    }
}
