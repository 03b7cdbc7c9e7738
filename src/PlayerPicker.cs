/*
 * Builds one button per player in the game manager's randomized order, skipping optional
 * exclusions, and tracks which players are picked. Pick toggles a player and recolours its button.
 * Once maxPicks is reached, a new pick first drops the oldest one. Start sizes the grid by player
 * count and, with forcePicks, preselects the first entries up to minPicks. Callers read the
 * outcome through PicksMade and the picked-player getters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlayerPicker : MonoBehaviour {
    [SerializeField]
    private bool excludeActivePlayer;
    [SerializeField]
    private bool excludeAmbassador;
    [SerializeField]
    private bool allowDeselect;

    [SerializeField]
    public int minPicks;
    [SerializeField]
    private int maxPicks;

    [SerializeField] private GameObject unselectedButton;
    [SerializeField] private GridLayoutGroup grid;
    [SerializeField] private bool forcePicks = true;

    // cell sizes by player count
    private Vector2 cellSize5p = new Vector2(563.5f,149.2f);
    private Vector2 cellSize67p = new Vector2(483.7f,146.1f);
    private Vector2 cellSize89p = new Vector2(483.7f,132.7f);

    // If blank grid spaces are made, bump this a little
    private Vector2 spacing = new Vector2(45.2f,32.8f);
    private Vector2 spacing5p = new Vector2(45.2f, 18.2f);

    // top offset of the roster box by player count
    private float y5p = 19f;
    private float y67p = 0f;
    private float y89p = 20f;

    private List<Player> pickedPlayers = new List<Player>();
    private Dictionary<Player, GameObject> playerButtons = new Dictionary<Player, GameObject>();
    
    public void Start () {
		// Keeps the range consistent: minPicks 2 with maxPicks 0 becomes 2 to 2.
		if(maxPicks < minPicks) {
            maxPicks = minPicks;
        }

        // The size tiers below use the full list length, including any excluded players.
        Player[] randomizedPlayers = GameManager.Singleton.GetRandomizedPlayerList();
        for (int i = 0; i < randomizedPlayers.Length; i++) {
            if (excludeActivePlayer && randomizedPlayers[i] == GameManager.Singleton.activePlayer) {
                continue;
            }

            if (excludeAmbassador && randomizedPlayers[i].HasStatusEffect("Ambassador")) {
                continue;
            }

            GameObject newButton = Instantiate(unselectedButton);
            AddButton(randomizedPlayers[i], newButton);
            //added this so that it can resize better manually 
            if(grid == null)
            {
                grid = GetComponent<GridLayoutGroup>();
            }
            // This block runs once per added button with the same result each time. It chooses a
            // tier for under 6 players, 6 to 7 players, or 8 and more.
            if(grid!= null)
            {
                grid.spacing = spacing;
                float topInset = 0;
                if(randomizedPlayers.Length < 6)
                {
                    grid.cellSize = cellSize5p;
                    grid.spacing = spacing5p;
                    topInset = y5p;
                }else if(randomizedPlayers.Length < 8)
                {
                    grid.cellSize = cellSize67p;
                    topInset = y67p;
                }
                else
                {
                    grid.cellSize = cellSize89p;
                    topInset = y89p;
                }
                // SetRect negates top, so topInset 19 gives offsetMax.y -19; the bottom inset is
                // always 314.5.
                SetRect(this.gameObject.GetComponent<RectTransform>(), 0f, topInset, 0f, 314.5f);
            }
            // Auto pick first player down to minimum if playerpicker is set to xp of xp 
            if (forcePicks && playerButtons.Count <= minPicks) {
                Pick(randomizedPlayers[i]);
            }
        }
	}


    private void Pick(Player player, bool buttonPress = false) {
        // Picking an already picked player deselects it. Calls that are not button presses may
        // always deselect.
        if (pickedPlayers.Contains(player)) {
            // if a user picks a button that is already active and deselects
            //  are not allowed, return
            if (buttonPress && !allowDeselect) {
                return;
            }
            pickedPlayers.Remove(player);
            GameObject button = playerButtons[player].GetComponentInChildren<Button>().gameObject;
            button.GetComponent<Image>().material = GameManager.Singleton.unselectedButtonMaterial;
            button.GetComponentInChildren<Text>().material = GameManager.Singleton.unselectedTextMaterial;
        } else {
            // With maxPicks 1, picking B while A is chosen first drops A through this recursive
            // call, so single picks behave like radio buttons.
            if (pickedPlayers.Count >= maxPicks) {
                Pick(pickedPlayers[0]);
            }
            pickedPlayers.Add(player);
            GameObject button = playerButtons[player].GetComponentInChildren<Button>().gameObject;
            button.GetComponent<Image>().material = GameManager.Singleton.selectedButtonMaterial;
            button.GetComponentInChildren<Text>().material = GameManager.Singleton.selectedTextMaterial;
        }
    }

    private void AddButton(Player player, GameObject button) {
        button.GetComponentInChildren<Text>().text = player.playerName;
        // The lambda captures this player, so each button's OnDown picks its own player as a
        // button press.
        button.GetComponentInChildren<DownUpEvent>().OnDown += () => Pick(player, buttonPress: true);
        button.transform.SetParent(transform);
        button.transform.localScale = Vector3.one;
        // A player listed twice would make Dictionary.Add throw.
        playerButtons.Add(player, button);
    }

    public bool PicksMade() {
        // True only when the pick count lies within minPicks to maxPicks inclusive.
        return pickedPlayers.Count >= minPicks && pickedPlayers.Count <= maxPicks;
    }

    public Player[] GetPickedPlayers() {
        return pickedPlayers.ToArray();
    }

    public Player GetPickedPlayer()
    {
        // Returns the earliest remaining pick, or null when nothing is picked.
        return pickedPlayers.Count > 0 ? pickedPlayers[0] : null;
    }
    /// <summary>
    /// Same edge convention as above: left and bottom go into offsetMin, while top and right are
    /// negated into offsetMax.
    /// </summary>
    public static void SetRect(RectTransform trs, float left, float top, float right, float bottom)
    {
        trs.offsetMin = new Vector2(left, bottom);
        trs.offsetMax = new Vector2(-right, -top);
    }
    /// <summary>
    /// Copies only the two offsets; newRT's anchors and pivot are left as they are.
    /// </summary>
    public static void SetRectFromRect(RectTransform oldRT, RectTransform newRT)
    {
        newRT.offsetMin = oldRT.offsetMin;
        newRT.offsetMax = oldRT.offsetMax;
    }

}
