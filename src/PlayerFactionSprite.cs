/*
 * After the game manager's PostScreenInit, shows a DNA sprite for the active or target player. The
 * human sprite is used for Blue and the virus sprite for any other faction. showApparentFaction
 * makes it use CheckFaction() instead of playerFaction.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerFactionSprite : MonoBehaviour {
    private enum Target { activePlayer, targetPlayer }

    [SerializeField]
    private Target target;
    [SerializeField]
    private bool showApparentFaction;

    void Awake() {
        GameManager.Singleton.PostScreenInit += UpdateSample;
    }

    private void UpdateSample() {
        Player player = target == Target.activePlayer ? GameManager.Singleton.activePlayer : GameManager.Singleton.targetPlayer;
        // With no player, the sprite is left as it was.
        if (player == null) {
            return;
        }

        Faction faction = showApparentFaction ? player.CheckFaction() : player.playerFaction;

        if (GetComponent<Image>() != null) {
            GetComponent<Image>().sprite = faction == Faction.Blue ? GameManager.Singleton.humanDnaSprite : GameManager.Singleton.virusDnaSprite;
        }
    }

    private void OnDestroy() {
        GameManager.Singleton.PostScreenInit -= UpdateSample;
    }
}
