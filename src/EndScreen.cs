/*
 * Builds the game-over list: a winner spacer, the winners, a loser spacer, then the losers. Each
 * row fades in on a cascading delay. Once the last row's delay plus restartButtonDelay has passed,
 * it shows the restart button and reference tabs and enables the status-icon buttons. It also
 * marks the game as completed for the start screen, counts and saves the finished game, and logs
 * one analytics event for the game and one for each player.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EndScreen : Screen
{
	public RectTransform playerList;
	public GameObject humanEntry;
	public GameObject infectedEntry;

	public GameObject winnerSpacer;
	public GameObject loserSpacer;

	public GameObject statusEffectIcon;

    public UITransition restartButton;

    public float initialFadeInDelay = 1;
	public float fadeInCascadeDelay = .1f;
    public float restartButtonDelay = 1;

    /// <summary>
    /// The running delay shared by AddSpacer and AddToPlayerList; each row adds fadeInCascadeDelay.
    /// </summary>
    private float fadeInDelay = 0;
    /// <summary>
    /// Status buttons created during the list build; they stay disabled until the restart timer
    /// fires.
    /// </summary>
    private List<Button> statusButtons = new List<Button>();

    public override void Init()
	{
		base.Init();

		Player[] players = GameManager.Singleton.GetPlayers();

		List<Player> winners = new List<Player>();
		List<Player> losers = new List<Player>();

		for (int i = 0; i < players.Length; i++)
		{
			// HasWon alone decides the group, and winners are always listed first.
			if(players[i].HasWon())
			{
				winners.Add(players[i]);
			}
			else
			{
				losers.Add(players[i]);
			}
		}

        // Reset before the rows are added. With the defaults (1 and 0.1), 2 winners and 3 losers
        // fade in at 1.0, 1.1, 1.2, 1.3, 1.4, 1.5 and 1.6, and the delay ends at 1.7.
        fadeInDelay = initialFadeInDelay;

        AddSpacer(winnerSpacer);
		AddToPlayerList(winners);
		AddSpacer(loserSpacer);
		AddToPlayerList(losers);

        restartButton.SetIn(false, false);
        // fadeInDelay is read after every row has been added, so with the example above the
        // restart button appears at 1.7 + 1 = 2.7 seconds.
        GameManager.Singleton.DoAfter(() => {
            restartButton.SetIn(true, false);
            GameManager.Singleton.eventReference.SetIn(true, false);
            // The roles reference shows only when role selection isn't Off.
            GameManager.Singleton.rolesReference.SetIn(GameManager.Singleton.roleSelection != RoleSelection.Off, false);
            GameManager.Singleton.referenceTag.SetIn(true, false);
            foreach (var button in statusButtons)
            {
                // Skips buttons whose objects have been destroyed before the timer fires.
                if(button != null)
                {
                    button.interactable = true;
                }
            }
        }, fadeInDelay + restartButtonDelay);

        // EditableStartScreen.Init reads this flag to choose its post-game popup, then clears it.
        GameManager.Singleton.completedGameRestartFlag = true;

        // Incremented and saved before logging, so the analytics event reports the new total.
        SaveData.Singleton.stats.gamesPlayed++;
        SaveData.Singleton.SaveStats();

        //Analytics Event - Game Ended - playerCount * red count * blue count * winning faction
        GameManager.Singleton.gamesPlayedThisSession++;
        string eventName = "GameEnded";
        var baseEvent = new Dictionary<string, object> {
            { "gameId", GameManager.Singleton.gameId },
            { "playerCount", players.Length.ToString() },
            { "gamesPlayed", SaveData.Singleton.stats.gamesPlayed },
            { "gamesPlayedThisSession", GameManager.Singleton.gamesPlayedThisSession },
            { "redCount", GameManager.Singleton.GetFactionCount(Faction.Red).ToString() },
            { "blueCount", GameManager.Singleton.GetFactionCount(Faction.Blue).ToString() },
            { "winningFaction", GameManager.Singleton.GetWinningFaction().ToString() }
        };
        AnalyticsManager.LogCustomEvent(eventName, baseEvent);

        //Player Stats FOR EACH PLAYER - Which Faction - Did they win - Role they have -statusEffects they have
        foreach (var player in players)
        {
            var eventData = new Dictionary<string, object> {
                { "gameId", GameManager.Singleton.gameId },
                { "faction", player.playerFaction.ToString() },
                { "won", player.HasWon() },
                { "role", GameManager.Singleton.GetPlayerRoleData(player).ID }
            };
            foreach (var effect in player.StatusEffects)
            {
                // Each status effect becomes its own key set to true. Dictionary.Add throws on a
                // key that is already present, so effect names must be distinct and differ from
                // the four fixed keys.
                eventData.Add(effect, true);
            }
            AnalyticsManager.LogCustomEvent("PlayerStats", eventData);
        }
    }

	/// <summary>
	/// Blue players get the humanEntry prefab and every other faction gets infectedEntry. Each row
	/// is tilted by a random angle between -1.5 and 1.5 degrees.
	/// </summary>
	void AddToPlayerList(List<Player> players)
	{
		foreach (var player in players)
		{
			GameObject entry = null;
			if(player.playerFaction == Faction.Blue)
			{
				entry = Instantiate(humanEntry);
			}
			else
			{
				entry = Instantiate(infectedEntry);
			}

			entry.GetComponentInChildren<Text>().text = player.playerName;
			entry.transform.SetParent(playerList);
			entry.transform.localScale = Vector3.one;

			float rand = Random.Range(-1.5f, 1.5f);
			entry.transform.localEulerAngles = new Vector3(0, 0, rand);

			// Icons are loaded from Resources by status name; a status with no sprite is only
			// logged and gets no icon.
			Transform statusContainer = entry.transform.Find("Container/StatusEffects");
			foreach (var status in player.StatusEffects)
			{
				Sprite sprite = Resources.Load<Sprite>("StatusIcons/" + status);
				if(sprite != null)
				{
					Debug.Log("Adding status " + status);
					GameObject statusEntry = Instantiate(statusEffectIcon);
					statusEntry.GetComponent<Image>().sprite = sprite;
					statusEntry.transform.SetParent(statusContainer, false);

                    var referenceTab = GameManager.Singleton.referenceTag;
                    var referenceMenu = referenceTab.GetComponentInChildren<ReferenceMenu>();
                    PropertyTable statusData = GameManager.Singleton.GetStatusData(status);
                    var button = statusEntry.GetComponentInChildren<Button>();
                    // Clicking an icon opens the status reference tab and selects that status's
                    // data.
                    button.onClick.AddListener(()=> {
                        GameManager.Singleton.statusReferenceTab.SetUpState(false);
                        referenceMenu.SelectStatus(statusData);
                    });
                    button.interactable = false;
                    statusButtons.Add(button);
                } else {
					Debug.Log("Sprite not found - StatusIcons/" + status);
				}
			}

            // Each row starts hidden, fades in at the current delay, then pushes the delay on for
            // the next row.
            UITransition transition = entry.GetComponent<UITransition>();
            transition.SetIn(false, false);
            GameManager.Singleton.DoAfter(() => { transition.SetIn(true, false); }, fadeInDelay);
            fadeInDelay += fadeInCascadeDelay;
        }
	}

	/// <summary>
	/// Adds a spacer row that joins the same fade cascade as the player rows.
	/// </summary>
	void AddSpacer(GameObject prefab)
	{
		GameObject spacer = Instantiate(prefab);
		spacer.transform.SetParent(playerList);
		spacer.transform.localScale = Vector3.one;

        UITransition transition = spacer.GetComponent<UITransition>();
        transition.SetIn(false, false);
        GameManager.Singleton.DoAfter(() => { transition.SetIn(true, false); }, fadeInDelay);
        fadeInDelay += fadeInCascadeDelay;
    } 
}
