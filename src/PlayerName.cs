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
        // Only the active player is checked for null, so using the target player also requires
        // targetPlayer to be set.
        if (GameManager.Singleton.activePlayer != null) {
            string pName = target == Target.activePlayer ? GameManager.Singleton.activePlayer.playerName : GameManager.Singleton.targetPlayer.playerName;
            if (upperCase) {
                pName = pName.ToUpper();
            }
            GetComponent<Text>().text = pName;
        }
    }

    private void OnDestroy() {
        GameManager.Singleton.PostScreenInit -= UpdateName;
    }
}
