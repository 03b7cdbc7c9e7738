/*
 * Writes the active or target player's name into the Text, optionally upper-cased, each time
 * PostScreenInit is raised. Nothing is written when that player is null.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class PlayerName : MonoBehaviour {
    private enum Target { activePlayer, targetPlayer }

    [SerializeField]
    private Target target;
    [SerializeField]
    private bool upperCase;

    void Awake() {
        GameManager.Singleton.PostScreenInit += UpdateName;
    }

    private void UpdateName() {
        Player player = target == Target.activePlayer ? GameManager.Singleton.activePlayer : GameManager.Singleton.targetPlayer;
        if (player != null) {
            string pName = player.playerName;
            if (upperCase) {
                // ToUpper follows the current culture's casing rules.
                pName = pName.ToUpper();
            }
            GetComponent<Text>().text = pName;
        }
    }

    private void OnDestroy() {
        GameManager.Singleton.PostScreenInit -= UpdateName;
    }
}
