/*
 * Runs the editable player-name list on the start screen and keeps a blank trailing entry while
 * below the player limit. On Continue it validates the names, then rebuilds GameManager's players
 * from the non-empty entries. Init also resets the tab state and, depending on saved stats and
 * purchases, schedules one of the overview, review, buy or loop popups.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EditableStartScreen : Screen
{
    public RectTransform playerList;
    public GameObject playerEntryPrefab;
    /// <summary>
    /// Entries are kept in creation order, and each new entry is made the last sibling, so this
    /// order follows the children of playerList.
    /// </summary>
    List<GameObject> playerEntries = new List<GameObject>();
    [SerializeField]
    private UITransition errorTab;
    [SerializeField]
    private Text errorText;
    Player[] players;
    [SerializeField]
    UITransition playerLimitBanner;

    /// <summary>
    /// Set only by CanContinue, so Update reads the count from the most recent validation, which
    /// starts at 0.
    /// </summary>
    int playerCount;

    public override void Init()
    {
        base.Init();
        InitPlayerList();
        // Hides the error tab and references, and shows the pause, roles and event tabs.
        errorTab.SetIn(false, false);
		GameManager.Singleton.pauseTag.SetIn(true, false);
		GameManager.Singleton.rolesTab.SetIn(true, false);
		GameManager.Singleton.eventTab.SetIn(true, false);
		GameManager.Singleton.rolesReference.SetIn(false, false);
		GameManager.Singleton.eventReference.SetIn(false, false);
        GameManager.Singleton.referenceTag.SetIn(false, false);
        playerLimitBanner.SetIn(false, false);
        Button banner = playerLimitBanner.GetComponentInChildren<Button>();
        if(banner != null)
        {
            banner.onClick.AddListener(GameManager.Singleton.OpenBuyPopup);
        }

        // On first launch the overview opens instead of any popup. Closing it records overviewSeen
        // and saves it, so this runs only until it has been closed once.
        if (!SaveData.Singleton.stats.overviewSeen)
        {
            GameManager.Singleton.overviewTab.SetUpState(false);
            GameManager.Singleton.overviewTab.OnClosed.AddListener(() => {
                SaveData.Singleton.stats.overviewSeen = true;
                SaveData.Singleton.SaveStats();
            });
        }
        else
        {
            // EndScreen sets this flag, so this branch runs once after each finished game.
            if(GameManager.Singleton.completedGameRestartFlag)
            {
                // The review popup wins if it isn't dismissed and enough games have passed. With
                // the default lastReviewScreenGameCount of -2, it first shows when gamesPlayed
                // reaches REVIEW_GAME_INTERVAL - 2.
                if(!SaveData.Singleton.stats.reviewDismissed
                    && SaveData.Singleton.stats.gamesPlayed - SaveData.Singleton.stats.lastReviewScreenGameCount >= Globals.REVIEW_GAME_INTERVAL)
                {
                    SaveData.Singleton.stats.lastReviewScreenGameCount = SaveData.Singleton.stats.gamesPlayed;
                    SaveData.Singleton.SaveStats();
                    GameManager.Singleton.DoAfter(GameManager.Singleton.OpenReviewPopup, GameManager.Singleton.screenTransitionDelay);
                }
                else if(!GameManager.Singleton.HasBoughtPack("Pack01"))
                {
                    // A non-zero language index always gets the buy popup. Index 0 splits evenly
                    // at random between the buy popup and the loop popup.
                    if (Localizer.Singleton.CurrentLanguageIndex != 0 || Random.value < 0.5f)
                    {
                        GameManager.Singleton.DoAfter(GameManager.Singleton.OpenBuyPopup, GameManager.Singleton.screenTransitionDelay);
                    }
                    else
                    {
                        GameManager.Singleton.DoAfter(GameManager.Singleton.OpenLoopPopup, GameManager.Singleton.screenTransitionDelay);
                        SaveData.Singleton.stats.loopShown = true;
                        SaveData.Singleton.SaveStats();
                    }
                }
                // Clearing the flag stops a later Init from repeating the post-game popup.
                GameManager.Singleton.completedGameRestartFlag = false;
            }
            else if(GameManager.Singleton.buyPackPopup.onSale && !GameManager.Singleton.HasBoughtPack("Pack01"))
            {
                GameManager.Singleton.DoAfter(GameManager.Singleton.OpenBuyPopup, GameManager.Singleton.screenTransitionDelay);
            }
            else if(!SaveData.Singleton.stats.loopShown && Localizer.Singleton.CurrentLanguageIndex == 0)
            {
                GameManager.Singleton.DoAfter(GameManager.Singleton.OpenLoopPopup, GameManager.Singleton.screenTransitionDelay);
                SaveData.Singleton.stats.loopShown = true;
                SaveData.Singleton.SaveStats();
            }
        }

        GameManager.Singleton.musicFader.StartOverIfStopped();
    }

    private void Update()
    {
        base.Update();
        // The banner shows only at the player limit and only while Pack01 is unowned.
        playerLimitBanner.SetIn(playerCount == GetMaxPlayers() && !GameManager.Singleton.HasBoughtPack("Pack01"), false);
		// Adds a blank entry when the last validated count filled every entry and the limit isn't
		// reached.
		if(playerCount < GetMaxPlayers() && playerCount == playerEntries.Count)
		{
			NewPlayerEntry();
        }
	}

    static int GetMaxPlayers()
    {
        // Buying Pack01 raises the limit from FREE_MAX_PLAYERS to MAX_PLAYERS.
        return (GameManager.Singleton.HasBoughtPack("Pack01") ? Globals.MAX_PLAYERS : Globals.FREE_MAX_PLAYERS);
    }

    void InitPlayerList()
    {
        // Destroys earlier entries so a repeated Init doesn't duplicate the list.
        foreach (GameObject entry in playerEntries)
        {
            Destroy(entry);
        }
        playerEntries = new List<GameObject>();
        players = GameManager.Singleton.GetPlayers();
        for (int i = 0; i < players.Length; i++)
        {
            NewPlayerEntry(players[i].playerName);
        }

        // Appends the trailing blank entry used to type a new name.
        if(playerEntries.Count < GetMaxPlayers())
		{
			NewPlayerEntry();
        }
    }

    /// <summary>
    /// Creates one name entry and wires its clear, edit and end-edit handlers. The lambdas capture
    /// this entry's object and field, so each handler acts only on its own entry.
    /// </summary>
    void NewPlayerEntry(string playerName = "")
    {
        GameObject playerEntryObject = Instantiate(playerEntryPrefab);
        playerEntryObject.GetComponent<RectTransform>().SetParent(playerList);
        playerEntryObject.transform.localScale = Vector3.one;
        Button clearButton = playerEntryObject.GetComponentInChildren<Button>();
        InputField inputField = playerEntryObject.GetComponentInChildren<InputField>();
        inputField.text = playerName;
        // Removes this entry, then adds a blank one if the last child of playerList holds a name
        // and there is room.
        clearButton.onClick.AddListener(() => {
            playerEntries.Remove(playerEntryObject);
            Destroy(playerEntryObject);
			if (playerEntries.Count < GetMaxPlayers() && playerList.GetChild(playerList.childCount - 1).GetComponentInChildren<InputField>().text != string.Empty)
			{
				NewPlayerEntry();
			}
		});
        // The clear button shows only when the entry holds a name.
        clearButton.gameObject.SetActive(playerName.Length > 0);

        inputField.onValueChanged.AddListener((name) => {
            inputField.text = name.Replace(" ", string.Empty).Trim();
            clearButton.gameObject.SetActive(name.Length != 0);
            // Typing into the bottom entry adds a new blank entry below it while under the limit.
            if (name.Length > 0 && playerEntryObject.transform.GetSiblingIndex() == playerList.childCount - 1 && playerEntries.Count < GetMaxPlayers())
            {
                NewPlayerEntry();
            }
            GameManager.Singleton.audioPlayer.PlayOneShot(GameManager.Singleton.buttonSound);
        });   

        inputField.onEndEdit.AddListener((inputName) => {
            inputField.text = inputName.Replace(" ", string.Empty).Trim();
            // An entry left empty is removed unless it is the bottom one, which closes gaps in the
            // list.
            if (inputName.Length == 0 && playerEntryObject.transform.GetSiblingIndex() != playerList.childCount - 1)
            {
                playerEntries.Remove(playerEntryObject);
                Destroy(playerEntryObject);
            }
			if (playerEntries.Count < GetMaxPlayers() && playerList.GetChild(playerList.childCount - 1).GetComponentInChildren<InputField>().text != string.Empty)
			{
				NewPlayerEntry();
			}
		});

        playerEntries.Add(playerEntryObject);
        playerEntryObject.transform.SetAsLastSibling();

    }

    /// <summary>
    /// Case-insensitive duplicate check. The name also matches its own entry, so it fails only when
    /// it is found in two or more entries; "Ann" and "ann" give a count of 2 and return false.
    /// Empty names always pass.
    /// </summary>
    bool ValidatePlayerName(string name)
    {
      name = name.ToLower();

      int count = 0;
      bool valid = true;

      if (name != string.Empty)
      {
          for (int i = 0; i < playerEntries.Count; i++)
          {
              if (playerEntries[i].GetComponentInChildren<InputField>().text.ToLower() == name)
              {
                  count++;

                  if (count > 1)
                  {
                      valid = false;
                      break;

                  }
              }
          }
      }

      return valid;
    }    


    /// <summary>
    /// ResetPlayerList must run before the NewPlayer calls, and the queue is built only once all
    /// players exist and before the first active player is popped. Empty entries are skipped.
    /// </summary>
    public override void Continue()
    {
        if (CanContinue())
        {
            GameManager.Singleton.ResetPlayerList();

            for (int i = 0; i < playerEntries.Count; i++)
            {
                string inputName = playerEntries[i].GetComponentInChildren<InputField>().text;

                if (inputName != string.Empty)
                {
                    GameManager.Singleton.NewPlayer(inputName);
                }
            }
            GameManager.Singleton.SeedDNAOneShot();
            GameManager.Singleton.InitializePlayerQueue();
            GameManager.Singleton.PopNewActivePlayer();

            // skipToEvents takes precedence over skipToVote and also turns on fastMode.
            if(GameManager.Singleton.skipToEvents)
            {
                GameManager.Singleton.fastMode = true;
                nextScreen = GameManager.Singleton.eventStartScreen;
            }
            else if(GameManager.Singleton.skipToVote)
            {
                nextScreen = GameManager.Singleton.voteStartScreen;
            }

			GameManager.Singleton.eventTab.SetIn(false, false);
			GameManager.Singleton.rolesTab.SetIn(false, false);
            GameManager.Singleton.overviewMenu.SetIn(false, false);
			base.Continue();
        }
    }

    /// <summary>
    /// Recounts non-empty names into playerCount and shows the error tab with the first failing
    /// message. The checks run in order: duplicate names, fewer than MIN_PLAYERS players, then more
    /// players than enabled events.
    /// </summary>
    public override bool CanContinue()
    {
        errorText.text = string.Empty;
        playerCount = 0;

        for (int i = 0; i < playerEntries.Count; i++)
        {
            string inputName = playerEntries[i].GetComponentInChildren<InputField>().text;
            if (!ValidatePlayerName(inputName))
            {
                errorTab.SetIn(true, false);
                errorText.text = Localizer.Singleton.GetString("DuplicateNameErrorMessage");
                return false;
            }
            else if (inputName.Length > 0)
            {
                playerCount++;
            }
        }

		if (playerCount < Globals.MIN_PLAYERS)
		{
			errorTab.SetIn(true, false);
			errorText.text = Localizer.Singleton.GetString("MinPlayersErrorMessage");
			return false;
		}

		if (playerCount > GameManager.Singleton.GetEnabledEventCount())
		{
			errorTab.SetIn(true, false);
			errorText.text = Localizer.Singleton.GetString("NotEnoughEventsErrorMessage");
			return false;
		}

		errorTab.SetIn(false, false);
        return true;
    }

}
