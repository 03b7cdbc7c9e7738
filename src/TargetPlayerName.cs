/*
 * Shows the game's target player name in this object's Text, uppercased if asked. It refreshes
 * whenever PostScreenInit fires and once on Awake if enabled, and leaves the label unchanged when
 * there is no target.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TargetPlayerName : MonoBehaviour
{
    [SerializeField]
    private bool upperCase;

    [SerializeField]
    private bool updateOnStart = true;

    private void Awake()
    {
        GameManager.Singleton.PostScreenInit += UpdateName;

        if (updateOnStart)
        {
            UpdateName();
        }
    }

    private void UpdateName()
    {
        if (GameManager.Singleton.targetPlayer != null)
        {
            string playerName = GameManager.Singleton.targetPlayer.playerName;

            if (upperCase)
            {
                playerName = playerName.ToUpper();
            }

            GetComponent<Text>().text = playerName;
        }
    }

    private void OnDestroy()
    {
        // Removes the handler added in Awake.
        GameManager.Singleton.PostScreenInit -= UpdateName;
    }
}
