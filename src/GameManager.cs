/*
 * Runs a turn-based game of hidden Red and Blue factions, roles, events and voting, and keeps all
 * of its state in one scene singleton. Awake loads event, status, role and set tables from JSON
 * text assets and applies localized text to them. It also restores players, bans and pack
 * ownership from SaveData and works out how many red players each player count gets.
 * SeedDNAOneShot then deals factions and roles, builds the event deck and clears votes, after
 * which GameSeeded saves the setup. Screens are prefabs swapped through OpenScreen, which keeps a
 * history and fires the start-screen and game-start events. Screens move play forward by popping
 * players from a shuffled queue, rolling events and recording votes through these methods.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;

//	This is the main class handling the gameflow.
//	We wanted to have something fairly comfortable to develop with, so there are a bunch of variables which can be used to tweak the game at runtime,
//	such as changing screen time, or forcing/banning certain roles and events.

public class GameManager : MonoBehaviour {

	/// <summary>
	/// Assigned in Awake, so another object's Awake may still read null, depending on script
	/// execution order.
	/// </summary>
	[HideInInspector] public static GameManager Singleton;

	[Header("Debug Settings")] public bool fastMode; // used to speed up the game, mostly for testing (not necessary outside of dev builds)
	public bool iapBypass = false; // used to bypass iap check (only used in test builds)
	public bool skipToEvents = false; // debug setting for skipping the role popup
	public bool skipToVote = false; // debug setting for skipping both the role popup and the event phase
	public bool timerEnabled = true;

	[Header("Other Stuff")] public bool imperfectVirusInformation = false;

	/// <summary>
	/// Number of turns each player gets in the event phase; InitializeEventQueue adds one shuffled
	/// pass over all players per round.
	/// </summary>
	public int eventRounds = 1;

	public bool variableVirusCount = false;

	public bool rolesEnabled = true;

	//	Screens 

	public GameObject eventWaitingScreen;
	public GameObject playerResultsScreen;
	public GameObject voteStartScreen;
	public GameObject eventStartScreen;

	//	UITransitions

	public UITransition fingerButton;
	public UITransition eventHeading;
	public Text eventHeadingText;
	public UITransition playerTag;
	public UITransition referenceTag;
	public UITransition pauseTag;
	public UITransition eventTab;
	public UITransition rolesTab;
	public UITransition eventReference;
	public UITransition rolesReference;
	public UITransition overviewMenu;
	public UITransition hideScreenLabel;
	public UITransition shareLabel;
	public UITransition discussionText;
	public PullTab statusReferenceTab;
	public PullTab overviewTab;
	public PullTab eventReferenceTab;
	public PullTab rolesReferenceTab;

	public Animator pauseMenuAnim;

	bool paused = false;

	[HideInInspector] public bool sheet = false;

	public Sprite humanDnaSprite;
	public Sprite virusDnaSprite;
	public Sprite neutralDnaSprite;

	public Color humanColor;
	public Color infectedColor;

	/// <summary>
	/// Timer for the current screen only. OpenScreen removes it and sets it to null before building
	/// the next screen.
	/// </summary>
	TimerManager.Timer screenTimer;

	/// <summary>
	/// Seconds OpenScreen waits before replacing an existing screen; 0 replaces it immediately.
	/// </summary>
	public float screenTransitionDelay = 0;

	/// <summary>
	/// Base value and ± spread used by GetChargeTime.
	/// </summary>
	[SerializeField] float scanChargeTime;
	[SerializeField] float scanChargeTimeVariance;

	//	Player variables for tracking and modifying game state.

	public Player activePlayer;
	public Player targetPlayer;
	public Player targetPlayer2;
	public Player voteKilledPlayer;
	public Player hunterTarget;

	/// <summary>
	/// The roster that every count, seed and queue works from; Awake fills it from test data or
	/// from the saved name list.
	/// </summary>
	List<Player> players = new List<Player>();
	List<Player> playerQueue = new List<Player>(); // holds players that still have to play this game phase

	List<Vote> votes = new List<Vote>(); // used to register the voting
	List<Player> silencedPlayers = new List<Player>(); // holds players that can't vote
	/// <summary>
	/// SeedDNAOneShot resets this to 1 per player. Players added after seeding have no entry, so
	/// they read as 1 and AddVotingPower ignores them.
	/// </summary>
	Dictionary<Player, int> votingPower = new Dictionary<Player, int>(); // determines voting power

	/// <summary>
	/// Every opened prefab in order, repeats included; OpenLastScreen takes entries off its end.
	/// </summary>
	List<GameObject> screenHistory = new List<GameObject>();

	/// <summary>
	/// Returns a copy, so callers cannot add or remove votes through it.
	/// </summary>
	public Vote[] Votes {
		get { return votes.ToArray (); }
	}

	//	UI elements which get updated on screen changes

	public GameObject initialScreen; // gets opened on first screen load
	public GameObject activeScreen; // currently opened screen object

	public bool transitioning;

	//	Debug settings for serializing test data

	public bool loadTestPlayers;

	/// <summary>
	/// Test player set in the inspector. Awake maps isActive, isTarget, isTarget2 and wasKilled
	/// onto the matching GameManager player fields, and statusTargets refer to other test players
	/// by index.
	/// </summary>
	[Serializable]
	public struct PlayerData {
		public string name;
		public bool isActive;
		public bool isTarget;
		public bool isTarget2;
		public bool wasKilled;
		public bool isRed;
		public string[] statusTags;
		public StatusTarget[] statusTargets;
		public string hasEvent;
	}

	[Serializable]
	public struct StatusTarget {
		public string statusTag;
		public int targetPlayer;
	}

	/// <summary>
	/// Indices into the players built from testPlayers: the player voted for, then the voter.
	/// </summary>
	[Serializable]
	public struct TestVote {
		public int forPlayer;
		public int fromPlayer;
	}

	public PlayerData[] testPlayers;
	public TestVote[] testVotes;

	//	Team size configuration

	public TextAsset teamConfig;
	Dictionary<int, int> redCount = new Dictionary<int, int>(); // specified red player count
	/// <summary>
	/// Read from the team config's BaseScore. It is the fallback red share per player count and the
	/// target that Balanced role weighting steers toward.
	/// </summary>
	float baseTeamScore;

	//	Event / Role System
	public TextAsset eventConfig;
	public TextAsset eventSetConfig;
	List<PropertyTable> eventData = new List<PropertyTable>();
	public List<PropertyTable> eventSetData = new List<PropertyTable>();
	public Dictionary<string, List<string>> eventSets = new Dictionary<string, List<string>>(); // holds text id: list of bean id values associated with that text id
	public PropertyTable[] EventData {
		get { return eventData.ToArray (); }
	}

	public string[] PremiumPacks {
		get { return premiumPacks.ToArray (); }
	}

	/// <summary>
	/// Set IDs of packs marked as not free; on first launch Awake bans every event in them.
	/// </summary>
	List<string> premiumPacks = new List<string>();
	/// <summary>
	/// IDs of owned event and role sets; HasPurchasedEvent and HasPurchasedRole search each entry.
	/// </summary>
	List<string> boughtPacks = new List<string>();

	List<PropertyTable> events = new List<PropertyTable>(); // holds events to be played as far in the order as we get
	List<PropertyTable> forcedEvents = new List<PropertyTable>(); // holds events which have to be played
	List<PropertyTable> eventDeck = new List<PropertyTable>(); // holds the randomized candidates for this game
	/// <summary>
	/// Grows in step with events in RollEventForActivePlayer, so playerOrder[i] is the player who
	/// received events[i].
	/// </summary>
	public List<Player> playerOrder = new List<Player>();

	public PropertyTable[] EventDeck {
		get { return eventDeck.ToArray (); }
	}

	public TextAsset roleConfig;
	public TextAsset roleSetConfig;
	public RoleSelection roleSelection;
	public RoleBalanceSetting roleBalanceSetting;
	List<PropertyTable> roleData = new List<PropertyTable>();
	/// <summary>
	/// Filled by AssignRole during SeedDNAOneShot and read through GetPlayerRoleData.
	/// </summary>
	Dictionary<Player, PropertyTable> playerRoles = new Dictionary<Player, PropertyTable>();
	/// <summary>
	/// These IDs are dealt before any random pick, each to a player of the role's own faction; an
	/// ID listed twice is dealt twice.
	/// </summary>
	[SerializeField] string[] forcedEventIds;
	[SerializeField] string[] forcedRoleIds;
	public List<PropertyTable> roleSetData = new List<PropertyTable>();
	public Dictionary<string, List<string>> roleSets = new Dictionary<string, List<string>>(); // holds text id: list of bean id values associated with that text id

	public PropertyTable[] RoleData {
		get { return roleData.ToArray (); }
	}

	// Sounds

	public AudioSource audioPlayer;
	[SerializeField] AudioClip[] transitionSounds;
	/// <summary>
	/// Indices of the two most recent transition sounds; both start at 0.
	/// </summary>
	int lastTransitionSoundIndex;
	int lastLastTransitionSoundIndex;

	//	Events

	public event Action PostScreenInit;
	public event Action StartScreenOpened;
	public event Action GameStarted;
	public event Action GameSeeded;
	private bool isInStartScreen = false;
	public bool IsInStartScreen { get { return isInStartScreen; } private set { isInStartScreen = value; } }
	public event Action OnPaused;
	public event Action OnUnPaused;

	//	Burb Status System 

	[SerializeField] TextAsset statusConfig;
	/// <summary>
	/// Stays null unless statusConfig is assigned, unlike the other tables, which start as empty
	/// lists; GetLocStrings iterates it during Awake.
	/// </summary>
	List<PropertyTable> statusData;
	public PropertyTable[] StatusData {
		get { return statusData.ToArray (); }
	}

	//	Meta

	public BuyPackPopup buyPackPopup;

	public PullTab buyTab;
	public PullTab reviewTab;
	public PullTab loopTab;

	public int timesLaunched = 0;

	public bool completedGameRestartFlag = false;

	//	Audio Feedback 

	public AudioClip buttonSound;
	public AudioClip tabSound;

	//	Interaction

	public GameObject inputBlocker;

	//	Analytics 

	public int gamesPlayedThisSession = 0;
	public int gamesStartedThisSession = 0;
	public string gameId = null;

	public Material unselectedButtonMaterial;
	public Material selectedButtonMaterial;
	public Material unselectedTextMaterial;
	public Material selectedTextMaterial;
	public AudioFader musicFader;

	/// <summary>
	/// Looks up the text under type + property + "-" + ID and writes it into the table, adding the
	/// property if absent and overwriting it otherwise. For example, type "Role", property "Name"
	/// and ID "abc" give the key "RoleName-abc". When the key is missing the table keeps its config
	/// value.
	/// </summary>
	private void AddLocalProperty (PropertyTable propertyTable, string type, string property) {
		var key = String.Format ("{0}{1}-{2}", type, property, propertyTable.ID);
		if (!Localizer.Singleton.ContainsString (key)) {
			return;
		}
		var text = Localizer.Singleton.GetString (key);
		if (!propertyTable.Contains (property)) {
			propertyTable.AddProperty (property, text);
		} else {
			propertyTable[property].AsString = text;
		}
	}

	/// <summary>
	/// Refreshes localized text on every table. Awake calls it once and also subscribes it to
	/// language changes, so the tables follow the current language. Status, role and set tables use
	/// a fixed property list per type.
	/// </summary>
	private void GetLocStrings () {
		var strings = Localizer.Singleton.Strings;
		foreach (var data in eventData) {
			foreach (var stringPair in strings) {
				// Event tables take any string whose key ends in "-" plus the event ID. The text
				// before the first '-' becomes the property name, so "EventTitle-abc" sets "Title"
				// on event "abc".
				if (stringPair.Key.EndsWith ("-" + data.ID)) {
					var property = stringPair.Key.Split ('-') [0];
					// Substring(5) drops the five characters of the "Event" prefix.
					if (property.StartsWith ("Event"))
						property = property.Substring (5, property.Length - 5);
					if (!data.Contains (property)) {
						data.AddProperty (property, stringPair.Value);
					} else {
						data[property].AsString = stringPair.Value;
					}
				}
			}
		}

		foreach (var data in statusData) {
			AddLocalProperty (data, "Status", "Name");
			AddLocalProperty (data, "Status", "Description");
			AddLocalProperty (data, "Status", "WinCondition");
		}

		foreach (var data in roleData) {
			AddLocalProperty (data, "Role", "Name");
			AddLocalProperty (data, "Role", "Instructions");
			AddLocalProperty (data, "Role", "Special");
		}

		foreach (var data in eventSetData) {
			AddLocalProperty (data, "EventSet", "Name");
		}

		foreach (var data in roleSetData) {
			AddLocalProperty (data, "RoleSet", "Name");
		}
	}

	/// <summary>
	/// Order matters here. Event tables are parsed before event sets because an "All" set copies
	/// every event ID. Localization runs once every table exists. Saved bans are applied after the
	/// first-launch premium ban, so both add up. SaveData and Localizer singletons must already
	/// exist.
	/// </summary>
	void Awake () {
		Singleton = this;

		//	Keeps app awake while playing

		UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;

		//	Prevent acidentally triggering multiple buttons
		Input.multiTouchEnabled = false;

		//	Event/Role config

		if (eventConfig) {
			eventData = ParseTableData (eventConfig, string.Empty);
		}
		if (statusConfig) {
			statusData = ParseTableData (statusConfig, string.Empty);
		}
		if (roleConfig) {
			roleData = ParseTableData (roleConfig, string.Empty);
		}
		if (eventSetConfig) {
			eventSetData = ParseTableData (eventSetConfig, string.Empty);
		}

		//	Parse event set info and populate event sets
		if (eventSetConfig) {
			eventSetData = ParseTableData (eventSetConfig, string.Empty);
			eventSets = new Dictionary<string, List<string>> ();
			// Each set becomes an entry keyed by its ID; a repeated set ID makes Dictionary.Add
			// throw.
			foreach (PropertyTable eventSet in eventSetData) {
				List<string> eventIds = new List<string> ();
				if (eventSet["All"].AsBool == true) {
					eventIds.AddRange (eventData.Select (propertyTable => propertyTable.ID));
				} else {
					var idsArray = eventSet["Events"].node.AsArray;
					eventIds = idsArray.Cast<JSONNode> ().Select (eventId => (string) eventId).ToList ();
				}
				eventSets.Add (eventSet.ID, eventIds);
				// A free event pack, or any pack while iapBypass is on, counts as bought. A
				// non-free event pack is also listed as premium even when bypassed.
				if (eventSet["IsPack"].AsBool == true) {
					if (eventSet["IsFree"].AsBool == true || iapBypass) {
						if (!boughtPacks.Contains (eventSet.ID))
							boughtPacks.Add (eventSet.ID);
					}
					if (eventSet["IsFree"].AsBool == false) {
						if (!premiumPacks.Contains (eventSet.ID))
							premiumPacks.Add (eventSet.ID);
					}
				}
			}
		}

		//	Parse role set info and populate roleSets
		if (roleSetConfig) {
			roleSetData = ParseTableData (roleSetConfig, string.Empty);
			roleSets = new Dictionary<string, List<string>> ();
			foreach (PropertyTable roleSet in roleSetData) {
				var idsArray = roleSet["Roles"].node.AsArray;
				var roleIds = idsArray.Cast<JSONNode> ().Select (roleId => (string) roleId).ToList ();
				roleSets.Add (roleSet.ID, roleIds);
				// Unlike event packs, a role pack goes into exactly one list: bought if free or
				// bypassed, premium otherwise.
				if (roleSet["IsPack"].AsBool == true) {
					if (roleSet["IsFree"].AsBool == true || iapBypass) {
						if (!boughtPacks.Contains (roleSet.ID))
							boughtPacks.Add (roleSet.ID);
					} else {
						if (!premiumPacks.Contains (roleSet.ID))
							premiumPacks.Add (roleSet.ID);
					}
				}

			}
		}

		GetLocStrings ();
		Localizer.Singleton.OnLanguageChanged += GetLocStrings;

		//	Preparing test scenario if requested, otherwise load players from save

		if (testPlayers.Length > 0 && (activeScreen != null || loadTestPlayers)) {
			for (int p = 0; p < testPlayers.Length; p++) {
				Player thisPlayer = new Player (testPlayers[p].name);
				if (testPlayers[p].isRed) {
					thisPlayer.SetFaction (Faction.Red);
				} else {
					thisPlayer.SetFaction (Faction.Blue);
				}
				players.Add (thisPlayer);
				if (testPlayers[p].isActive) {
					activePlayer = thisPlayer;
				}
				if (testPlayers[p].isTarget) {
					targetPlayer = thisPlayer;
				}
				if (testPlayers[p].isTarget2) {
					targetPlayer2 = thisPlayer;
				}
				if (testPlayers[p].wasKilled) {
					voteKilledPlayer = thisPlayer;
				}
				foreach (string s in testPlayers[p].statusTags) {
					thisPlayer.AddStatusEffect (s);
				}
				// hasEvent holds an event ID; IDs with no matching table are skipped.
				if (testPlayers[p].hasEvent != null && testPlayers[p].hasEvent != "") {
					PropertyTable eventForPlayer = GetEventData (testPlayers[p].hasEvent);
					if (eventForPlayer != null) {
						thisPlayer.GiveEvent (eventForPlayer);
					}
				}
			}
			// Status targets need a second pass because targetPlayer indexes into players, which
			// must be fully built first. players started empty, so players[p] is the player made
			// from testPlayers[p].
			for (int p = 0; p < testPlayers.Length; p++) {
				foreach (StatusTarget t in testPlayers[p].statusTargets) {
					players[p].AddStatusEffect (t.statusTag);
					players[p].AddStatusTarget (t.statusTag, players[t.targetPlayer]);
				}
			}
			// Vote entries also index into players, with forPlayer given first.
			foreach (TestVote v in testVotes) {
				votes.Add (new Vote (players[v.forPlayer], players[v.fromPlayer]));
			}
		} else {
			foreach (string playerName in SaveData.Singleton.config.lastPlayerList) {
				players.Add (new Player (playerName));
			}
		}

		//	Team Rules

		if (teamConfig) {
			// For each player count from MIN_PLAYERS to MAX_PLAYERS, an explicit config entry
			// wins; otherwise the count is rounded from BaseScore. For example, BaseScore 0.3 with
			// 7 players gives RoundToInt(2.1) = 2 red. Without teamConfig, redCount stays empty
			// and any lookup in it throws.
			string configText = teamConfig.text;
			JSONNode config = JSON.Parse (configText);
			baseTeamScore = config["BaseScore"].AsFloat;
			for (int i = Globals.MIN_PLAYERS; i <= Globals.MAX_PLAYERS; i++) {
				string key = i.ToString ();
				if (config[key] != null) {
					redCount[i] = config[key].AsInt;
				} else {
					redCount[i] = Mathf.RoundToInt (i * baseTeamScore);
				}
			}
		}

		// On a save that has never started a game, every event in any premium pack starts banned.
		// The GameSeeded handler later saves these bans with the rest.
		if (SaveData.Singleton.stats.gamesStarted == 0) {
			foreach(var eventTable in eventData) {
				if (premiumPacks.Any(pack => eventSets[pack].Contains(eventTable.ID))) {
					eventTable["Banned"].AsBool = true;
				}
			}
		}

		// Saved bans are reapplied by ID; IDs that no longer match a table are ignored.
		foreach (string id in SaveData.Singleton.config.bannedEvents) {
			PropertyTable eventTable = GetEventData (id);
			if (eventTable != null) {
				eventTable["Banned"].AsBool = true;
			}
		}

		foreach (string id in SaveData.Singleton.config.bannedRoles) {
			PropertyTable roleTable = GetRoleData (id);
			if (roleTable != null) {
				roleTable["Banned"].AsBool = true;
			}
		}

		// Counts this launch and saves it at once; timesLaunched is also part of gameId.
		timesLaunched = SaveData.Singleton.stats.timesLaunched;
		timesLaunched++;
		SaveData.Singleton.stats.timesLaunched = timesLaunched;
		SaveData.Singleton.SaveStats ();

		// The save keeps the mode as an int, so it is cast back to the enum.
		roleSelection = (RoleSelection) SaveData.Singleton.config.roleSelection;

		// Runs on every seeding: it saves the roster, bans and role mode, then counts a started
		// game. Multicast delegates run in subscription order, so this runs before handlers added
		// later.
		GameSeeded += () => {
			SaveData.Singleton.config.lastPlayerList = players.Select (player => player.playerName).ToArray ();
			SaveData.Singleton.config.bannedEvents = eventData.Where (eventTable => eventTable["Banned"].AsBool == true).Select (eventTable => eventTable.ID).ToArray ();
			SaveData.Singleton.config.bannedRoles = roleData.Where (role => role["Banned"].AsBool == true).Select (role => role.ID).ToArray ();
			SaveData.Singleton.config.roleSelection = (int) roleSelection;
			SaveData.Singleton.SaveConfig ();
			SaveData.Singleton.stats.gamesStarted++;
			SaveData.Singleton.SaveStats ();
		};
	}

	/// <summary>
	/// If the scene already holds a screen, it is initialized in place without a history entry, so
	/// OpenLastScreen cannot go back to it.
	/// </summary>
	void Start () {
		if (activeScreen == null) {
			OpenScreen (initialScreen);
		} else {
			if (activeScreen.GetComponent<Screen> () != null) {
				activeScreen.GetComponent<Screen> ().Init ();
				if (PostScreenInit != null)
					PostScreenInit ();
			}
		}
	}

	void Update () {
	}

	//	Player management

	public void AddTestPlayers () {
		// Appends seven fixed names without clearing the roster or checking for duplicates.
		players.Add (new Player ("Anna"));
		players.Add (new Player ("Bert"));
		players.Add (new Player ("Carla"));
		players.Add (new Player ("Dario"));
		players.Add (new Player ("Elin"));
		players.Add (new Player ("Frida"));
		players.Add (new Player ("Gustav"));
	}

	/// <summary>
	/// Role and voting-power entries keyed by the old players stay until the next seed.
	/// </summary>
	public void ResetPlayerList () {
		players = new List<Player> ();
	}

	/// <summary>
	/// Names are not checked here; callers can use PlayerNameExists to reject duplicates first.
	/// </summary>
	public void NewPlayer (string playerName) {
		Player player = new Player (playerName);
		players.Add (player);
	}

	public void RemovePlayer (Player player) {
		players.Remove (player);
	}

	/// <summary>
	/// Reads the Data array, stopping at the first index that yields null, and skips entries whose
	/// Disabled flag reads true; an entry without that key counts as enabled. Every key, ID
	/// included, is copied into a PropertyTable named by the entry's ID.
	/// </summary>
	List<PropertyTable> ParseTableData (TextAsset textAsset, string type = "") {
		List<PropertyTable> parsedData = new List<PropertyTable> ();
		var node = JSON.Parse (textAsset.text);
		var dataArray = node["Data"];
		for (int i = 0; dataArray[i] != null; i++) {
			if (dataArray[i]["Disabled"].AsBool == false) {
				PropertyTable dataEntry = new PropertyTable ((string) dataArray[i]["ID"]);
				foreach (var keyPair in dataArray[i].AsObject) {
					dataEntry.AddProperty (keyPair.Key, keyPair.Value);
				}
				parsedData.Add (dataEntry);
			}
		}
		return parsedData;
	}

	// Screen management

	public void OpenScreen (GameObject screenPrefab) {

		// Records the prefab in history, fires GameStarted when leaving the start screen and
		// StartScreenOpened when entering it, and cancels the screen timer. It then swaps screens
		// now or after screenTransitionDelay. transitioning stays true until the swap has run.
		screenHistory.Add (screenPrefab);

		// IsInStartScreen still describes the previous screen at this point, which is how leaving
		// the start screen is detected.
		if (IsInStartScreen && screenPrefab != initialScreen) {
			if (GameStarted != null)
				GameStarted ();
		}
		IsInStartScreen = screenPrefab == initialScreen;
		if (IsInStartScreen) {
			if (StartScreenOpened != null)
				StartScreenOpened ();
		}

		if (activeScreen != null) {
			PlayTransitionSound ();
			// Whenever an existing screen is replaced, both reference tabs get SetUpState(true).
			eventReferenceTab.SetUpState (true);
			rolesReferenceTab.SetUpState (true);
		}

		if (screenTimer != null) {
			TimerManager.Singleton.RemoveTimer (screenTimer);
			screenTimer = null;
		}

		transitioning = true;

		// Destroys the old screen, instantiates the prefab and sets firstScreen only when nothing
		// was open before. It then calls Init and fires PostScreenInit, so listeners see the new
		// activeScreen. A time limit set during Init survives, since the old timer was removed
		// earlier.
		Action screenSetupAction = () => {
			if (activeScreen != null) {
				Destroy (activeScreen);
				PlayTransitionSound ();
			}
			GameObject go = Instantiate (screenPrefab);
			Screen screen = go.GetComponent<Screen> ();
			if (screen != null) {
				if (activeScreen == null) {
					screen.firstScreen = true;
				}
			}
			activeScreen = go;
			if (go.GetComponent<Screen> () != null) {
				go.GetComponent<Screen> ().Init ();
			}
			if (PostScreenInit != null)
				PostScreenInit ();

			transitioning = false;
		};

		// The first screen never waits because activeScreen is null. The delay uses
		// WaitForSeconds, so it does not pass while paused.
		if (screenTransitionDelay > 0 && activeScreen != null) {
			DoAfter (screenSetupAction, screenTransitionDelay);
		} else {
			screenSetupAction ();
		}
	}

	/// <summary>
	/// Picks a random clip, then steps forward with wraparound until the index differs from both of
	/// the last two played. For example, with 4 clips and last two 1 and 2, a roll of 1 moves to 2
	/// and then to 3. Both history indices start at 0, so the first call never plays clip 0. The
	/// loop needs at least three clips to find a free index.
	/// </summary>
	public void PlayTransitionSound () {
		int thisIndex = UnityEngine.Random.Range (0, transitionSounds.Length - 1);
		while (thisIndex == lastTransitionSoundIndex || thisIndex == lastLastTransitionSoundIndex) {
			thisIndex = (thisIndex + 1) % (transitionSounds.Length);
		}
		audioPlayer.PlayOneShot (transitionSounds[thisIndex]);
		lastLastTransitionSoundIndex = lastTransitionSoundIndex;
		lastTransitionSoundIndex = thisIndex;
	}

	/// <summary>
	/// Does nothing while timerEnabled is off; otherwise the timer calls ScreenTimeUp after
	/// timeLimit.
	/// </summary>
	public void SetScreenTimeLimit (float timeLimit) {
		if (timerEnabled) {
			screenTimer = TimerManager.Singleton.AddTimer (timeLimit, ScreenTimeUp);
		}
	}

	/// <summary>
	/// -1 means no timer is running for the current screen.
	/// </summary>
	public float GetScreenTimeLimit () {
		if (screenTimer != null) {
			return screenTimer.length;
		}
		return -1;
	}

	public float GetScreenTimeRemaining () {
		if (screenTimer != null) {
			return screenTimer.GetTimeRemaining ();
		}
		return -1;
	}

	/// <summary>
	/// Sends "Continue" to the components on the screen object, so the screen's own continue
	/// handling runs when time is up.
	/// </summary>
	public void ScreenTimeUp () {
		if (activeScreen != null) {
			activeScreen.SendMessage ("Continue");
		}
	}

	/// <summary>
	/// Removes the current and previous entries, then OpenScreen adds the previous one back. For
	/// example, history [A, B, C] opens B and ends as [A, B]. With fewer than two entries it does
	/// nothing.
	/// </summary>
	public void OpenLastScreen () {
		if (screenHistory.Count < 2) {
			return;
		}
		GameObject lastScreen = screenHistory[screenHistory.Count - 2];
		screenHistory.RemoveAt (screenHistory.Count - 1);
		screenHistory.RemoveAt (screenHistory.Count - 1);
		OpenScreen (lastScreen);
	}

	public bool PlayerNameExists (string playerName) {
		foreach (var p in players) {
			if (p.playerName == playerName) {
				return true;
			}
		}
		return false;
	}

	public Player[] GetPlayers () {
		return players.ToArray ();
	}

	/// <summary>
	/// An empty name marks a player not yet named; returns the first one found, or null.
	/// </summary>
	public Player GetUnregisteredPlayer () {
		for (int i = 0; i < players.Count; i++) {
			if (players[i].playerName == string.Empty) {
				return players[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Uniform within scanChargeTime ± scanChargeTimeVariance, so 3 and 1 give a value between 2
	/// and 4; fastMode makes it 0.
	/// </summary>
	public float GetChargeTime () {
		if (fastMode) {
			return 0;
		}
		return scanChargeTime + ((UnityEngine.Random.value * 2 - 1) * scanChargeTimeVariance);
	}

	/// <summary>
	/// Sets up a new game in one call: it resets players, silences and voting power, deals
	/// factions, gives every player a role, rebuilds the event deck and clears votes. players.Count
	/// must be a key of redCount, which means it must lie between MIN_PLAYERS and MAX_PLAYERS with
	/// teamConfig loaded.
	/// </summary>
	public void SeedDNAOneShot () {
		//	Seed initial game state

		for (int i = 0; i < players.Count; i++) {
			players[i].Init ();
		}
		silencedPlayers = new List<Player> ();
		activePlayer = null;
		targetPlayer = null;
		voteKilledPlayer = null;

		votingPower = new Dictionary<Player, int> ();

		// Everyone starts with one vote; AddVotingPower adjusts from here.
		for (int i = 0; i < players.Count; i++) {
			votingPower.Add (players[i], 1);
		}

		//	Initialize faction balance

		int redPlayers = redCount[players.Count];

		// The first redPlayers slots are Red, then an in-place Fisher-Yates shuffle moves them.
		// Random.Range with int bounds excludes the upper bound, so r runs from i to the last
		// index.
		string[] victoryFactions = new string[players.Count];
		for (int i = 0; i < victoryFactions.Length; i++) {
			if (i < redPlayers) {
				victoryFactions[i] = "Red";
			} else {
				victoryFactions[i] = "Blue";
			}
		}

		for (int i = 0; i < victoryFactions.Length; i++) {
			string temp = victoryFactions[i];
			int r = UnityEngine.Random.Range (i, victoryFactions.Length);
			victoryFactions[i] = victoryFactions[r];
			victoryFactions[r] = temp;
		}

		//	Initialize role assignments
		//	Use weighted random for role assignment depending on team score

		float teamScoreDelta = baseTeamScore - (float) redPlayers / players.Count;
		PropertyTable blueBasicRole = null;
		PropertyTable redBasicRole = null;

		List<PropertyTable> blueRoles = new List<PropertyTable> ();
		List<PropertyTable> redRoles = new List<PropertyTable> ();

		List<PropertyTable> setBlueRoles = new List<PropertyTable> ();
		List<PropertyTable> setRedRoles = new List<PropertyTable> ();


		// Working copy of the forced IDs; each listing is removed as it is dealt.
		List<string> unsetForcedRoleIds = new List<string> (forcedRoleIds);

		if (roleData != null) {
			for (int i = 0; i < roleData.Count; i++) {
				// A Basic role becomes its faction's fallback and never enters the weighted pools.
				// Any Faction other than "Blue" counts as red, and if several Basic roles share a
				// faction, the last one is kept.
				if (roleData[i]["Basic"].AsBool == true) {
					if (roleData[i]["Faction"].AsString == "Blue") {
						blueBasicRole = roleData[i];
					} else {
						redBasicRole = roleData[i];
					}
				} else {
					if (roleData[i]["Faction"].AsString == "Blue") {
						blueRoles.Add (roleData[i]);
						// Forced copies come before the same role's Custom entry, and the set
						// lists keep roleData order.
						while (unsetForcedRoleIds.Contains (roleData[i]["ID"].AsString)) {
							setBlueRoles.Add (roleData[i]);
							unsetForcedRoleIds.Remove (roleData[i]["ID"].AsString);
						}
						// In Custom mode every unbanned special role is queued once. A banned role
						// can still arrive through the forced list above.
						if (roleSelection == RoleSelection.Custom && !roleData[i]["Banned"].AsBool) {
							setBlueRoles.Add (roleData[i]);
						}
					} else {
						redRoles.Add (roleData[i]);
						while (unsetForcedRoleIds.Contains (roleData[i]["ID"].AsString)) {
							setRedRoles.Add (roleData[i]);
							unsetForcedRoleIds.Remove (roleData[i]["ID"].AsString);
						}
						if (roleSelection == RoleSelection.Custom && !roleData[i]["Banned"].AsBool) {
							setRedRoles.Add (roleData[i]);
						}
					}
				}
			}
		}

		// Gaussian weights with σ = 0.2: denom = 2σ² = 0.08 and normalization = √(0.08π) ≈ 0.501.
		// A role whose Score exactly cancels the delta therefore weighs about 1.995, against the
		// basic role's fixed 1.
		float balancedWeightsSigma = 0.2f;
		float denom = 2 * Mathf.Pow (balancedWeightsSigma, 2);
		float normalization = Mathf.Sqrt (denom * Mathf.PI);

		// Players are shuffled separately from factions; index i pairs a player with
		// victoryFactions[i].
		Player[] randomizedPlayerList = GetRandomizedPlayerList ();

		playerRoles = new Dictionary<Player, PropertyTable> ();

		for (int i = 0; i < victoryFactions.Length; i++) {
			PropertyTable basicRoleOfFaction = victoryFactions[i] == "Blue" ? blueBasicRole : redBasicRole;

			Player player = randomizedPlayerList[i];
			// Each faction's set roles are used up first, in list order. Only after that does the
			// mode decide: Balanced draws a weighted role, and any other mode gives the basic
			// role.
			if (victoryFactions[i] == "Blue" && setBlueRoles.Count > 0) {
				AssignRole (player, setBlueRoles[0], basicRoleOfFaction);
				setBlueRoles.RemoveAt (0);
			} else if (victoryFactions[i] == "Red" && setRedRoles.Count > 0) {
				AssignRole (player, setRedRoles[0], basicRoleOfFaction);
				setRedRoles.RemoveAt (0);
			} else if (roleSelection == RoleSelection.Balanced) {
				// The pool is rebuilt for each player from all non-basic roles of the faction, so
				// one role can be dealt more than once.
				List<PropertyTable> roles = new List<PropertyTable> (victoryFactions[i] == "Blue" ? blueRoles : redRoles);
				float totalWeight = 1; // start with basic team weight
				RoleCard[] roleCards = new RoleCard[roles.Count + 1]; // plus basic team role
				roleCards[0] = new RoleCard (basicRoleOfFaction, totalWeight);
				for (int j = 0; j < roles.Count; j++) {
					float roleScore = roles[j]["Score"].AsFloat;
					float weight = Mathf.Exp (-(Mathf.Pow (-roleScore - teamScoreDelta, 2) / denom)) / normalization;
					roleCards[j + 1] = new RoleCard (roles[j], weight);
					totalWeight += weight;
				}
				// Roulette pick: rand is lowered card by card until it falls within a card's
				// weight, and the last card is taken if rounding leaves rand above every weight.
				// For example, weights 1, 2, 1 with rand 2.5 skip the basic card (leaving 1.5) and
				// pick the second.
				float rand = UnityEngine.Random.Range (0.0f, totalWeight);
				for (int j = 0; j < roleCards.Length; j++) {
					if (rand <= roleCards[j].weight || j == roleCards.Length - 1) {
						PropertyTable roleData = roleCards[j].role;
						AssignRole (player, roleData, basicRoleOfFaction);
						// Adding the dealt Score makes the next Balanced draw aim to offset it.
						teamScoreDelta += roleData["Score"].AsFloat;
						break;
					} else {
						rand -= roleCards[j].weight;
					}
				}
			} else if (victoryFactions[i] == "Blue") {
				AssignRole (player, blueBasicRole);
			} else {
				AssignRole (player, redBasicRole);
			}
		}

		//	Reset Event Data

		if (eventData != null) {
			// Forced events are matched by ID in forcedEventIds order; unknown IDs are skipped.
			forcedEvents = new List<PropertyTable> ();
			for (int i = 0; i < forcedEventIds.Length; i++) {
				for (int j = 0; j < eventData.Count; j++) {
					if (forcedEventIds[i] == eventData[j].ID) {
						forcedEvents.Add (eventData[j]);
						break;
					}
				}
			}
			// events and playerOrder start empty for the new game.
			events = new List<PropertyTable> ();
			playerOrder = new List<Player> ();

			// The deck holds forced events first, then every other event that passes
			// IsEventEnabled, in table order; a forced event need not be enabled.
			eventDeck = new List<PropertyTable> ();
			foreach (var eventTable in forcedEvents) {
				eventDeck.Add (eventTable);
			}
			foreach (var eventTable in eventData) {
				if (eventDeck.Contains (eventTable))
					continue;
				if (IsEventEnabled (eventTable)) {
					eventDeck.Add (eventTable);
				}
			}
		}

		InitializePlayerVote ();

		// The session counter and gameId advance only when GameSeeded has listeners, and Awake
		// attaches one. gameId joins install ID, launch count and games started this session with
		// '-'.
		if (GameSeeded != null) {
			gamesStartedThisSession += 1;
			gameId = SaveData.Singleton.stats.installId + "-" + timesLaunched + "-" + gamesStartedThisSession;
			GameSeeded ();
		}
	}

	public bool IsEventEnabled (string eventID) {
		return IsEventEnabled (GetEventData (eventID));
	}

	/// <summary>
	/// Enabled means not banned and contained in at least one bought pack.
	/// </summary>
	public bool IsEventEnabled (PropertyTable eventTable) {
		return eventTable["Banned"].AsBool == false && HasPurchasedEvent (eventTable);
	}

	public bool HasPurchasedEvent (string eventID) {
		return HasPurchasedEvent (GetEventData (eventID));
	}

	/// <summary>
	/// Returns true as soon as any bought pack's event list contains the ID.
	/// </summary>
	public bool HasPurchasedEvent (PropertyTable eventTable) {
		foreach (string pack in boughtPacks) {
			if (eventSets[pack].Contains (eventTable.ID)) {
				return true;
			}
		}
		return false;
	}

	public bool IsRoleEnabled (string roleID) {
		return IsRoleEnabled (GetRoleData (roleID));
	}

	/// <summary>
	/// Ownership is required. Custom mode also requires the role to be unbanned, Balanced mode
	/// ignores bans, and any other mode returns false.
	/// </summary>
	public bool IsRoleEnabled (PropertyTable roleTable) {
		return HasPurchasedRole (roleTable) && ((roleSelection == RoleSelection.Custom && roleTable["Banned"].AsBool == false) || roleSelection == RoleSelection.Balanced);
	}

	public bool HasPurchasedRole (string roleID) {
		return HasPurchasedRole (GetRoleData (roleID));
	}

	public bool HasPurchasedRole (PropertyTable roleTable) {
		foreach (var pack in boughtPacks) {
			if (roleSets[pack].Contains (roleTable.ID)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Pairs a role with its draw weight for the roulette pick; card 0 is always the faction's
	/// basic role.
	/// </summary>
	private struct RoleCard {
		public PropertyTable role;
		public float weight;
		public RoleCard (PropertyTable role, float weight) {
			this.role = role;
			this.weight = weight;
		}
	}

	/// <summary>
	/// Sets the faction from the role's own Faction field, runs any behavior registered in
	/// Roles.roleBehaviors for the role ID, and fills missing Instructions from the basic role.
	/// playerRoles.Add throws on a second role for the same player, so each player is assigned once
	/// per seed, after playerRoles is reset.
	/// </summary>
	void AssignRole (Player player, PropertyTable roleData, PropertyTable basicRole = null) {
		Debug.Log (player.playerName + " got role " + roleData["Name"].AsString);
		if (roleData["Faction"].AsString == "Blue") {
			player.SetFaction (Faction.Blue);
		} else {
			player.SetFaction (Faction.Red);
		}
		if (Roles.roleBehaviors.ContainsKey (roleData["ID"].AsString)) {
			Roles.roleBehaviors[roleData["ID"].AsString].Invoke (player);
		}
		if (!roleData.Contains ("Instructions") && basicRole != null) {
			roleData["Instructions"].AsString = basicRole["Instructions"].AsString;
		}
		playerRoles.Add (player, roleData);
	}

	//	Events and Roles 

	public void RollEventForActivePlayer () {

		// Gives activePlayer one event, so activePlayer must be set first. Forced events go out
		// first, in order and without the usual checks; otherwise the deck is shuffled and the
		// first eligible event is taken. If none qualifies, an error is logged and nothing is
		// recorded.
		PropertyTable eventPicked = null;

		if (forcedEvents.Count > 0) {
			eventPicked = forcedEvents[0];
			forcedEvents.RemoveAt (0);
		} else {

			List<PropertyTable> followUpEvents = new List<PropertyTable> (eventDeck);

			//	Random Shuffler
			for (int i = 0; i < followUpEvents.Count; i++) {
				var temp = followUpEvents[i];
				int r = UnityEngine.Random.Range (i, followUpEvents.Count);
				followUpEvents[i] = followUpEvents[r];
				followUpEvents[r] = temp;
			}

			//	Hide event check
			int hiddenEventCount = 0;
			for (int i = 0; i < events.Count; i++) {
				if (events[i]["Hidden"].AsBool) {
					hiddenEventCount++;
				}
			}
			// Once the hidden events already played reach floor(MAX_HIDDEN_FRACTION × player
			// count), hidden events are sorted behind the rest, so a visible one is preferred. A
			// hidden event is still picked if no visible one qualifies. When the product is below
			// 1, the limit is 0 and hidden events are always moved back.
			if (hiddenEventCount >= Mathf.FloorToInt (Globals.MAX_HIDDEN_FRACTION * players.Count)) {
				followUpEvents.Sort (delegate (PropertyTable a, PropertyTable b) {
					if (a["Hidden"].AsBool && b["Hidden"].AsBool)
						return 0;
					if (a["Hidden"].AsBool)
						return 1;
					if (b["Hidden"].AsBool)
						return -1;
					return 0;
				});
			}

			for (int i = 0; i < followUpEvents.Count; i++) {
				// Eligible means not yet played this game, accepted by the player's CanGetEvent,
				// enough players for MinPlayers, at least MinEventOrder events already played, and
				// not banned.
				if (!events.Contains (followUpEvents[i]) && activePlayer.CanGetEvent (followUpEvents[i]) && players.Count >= followUpEvents[i]["MinPlayers"].AsInt && events.Count >= followUpEvents[i]["MinEventOrder"].AsInt && followUpEvents[i]["Banned"].AsBool == false) {
					eventPicked = followUpEvents[i];
					break;
				}
			}
		}
		if (eventPicked == null) {
			Debug.LogError ("Unable to pick event!");
		} else {
			activePlayer.GiveEvent (eventPicked);
			events.Add (eventPicked);
			playerOrder.Add (activePlayer);
		}
	}

	/// <summary>
	/// Fisher-Yates shuffle of a copy; the roster itself keeps its order.
	/// </summary>
	public Player[] GetRandomizedPlayerList () {
		List<Player> shuffledPlayers = new List<Player> (players);
		for (int i = 0; i < shuffledPlayers.Count; i++) {
			var temp = shuffledPlayers[i];
			int r = UnityEngine.Random.Range (i, shuffledPlayers.Count);
			shuffledPlayers[i] = shuffledPlayers[r];
			shuffledPlayers[r] = temp;
		}
		return shuffledPlayers.ToArray ();
	}

	public PropertyTable GetActivePlayerEventData () {
		return activePlayer.GetLastEvent ();
	}

	/// <summary>
	/// Null for players without a role this game, such as those added after seeding.
	/// </summary>
	public PropertyTable GetPlayerRoleData (Player player) {
		if (playerRoles.ContainsKey (player)) {
			return playerRoles[player];
		}
		return null;
	}

	public PropertyTable GetActivePlayerRoleData () {
		return GetPlayerRoleData (activePlayer);
	}

	//	Player queue management

	public void InitializePlayerQueue () {
		// One shuffled pass over all players; SortPlayerQueue can reorder it afterwards.
		playerQueue = new List<Player> (GetRandomizedPlayerList ());
	}

	/// <summary>
	/// List.Sort is not stable, so players the comparison treats as equal may lose their shuffled
	/// order.
	/// </summary>
	public void SortPlayerQueue (Comparison<Player> comparison) {
		playerQueue.Sort (comparison);
	}

	/// <summary>
	/// Joins eventRounds separate shuffles. For example, 2 rounds with 5 players give 10 turns,
	/// each player once in each half; 0 or fewer rounds leave the queue empty.
	/// </summary>
	public void InitializeEventQueue () {
		playerQueue = new List<Player> ();
		for (int i = 0; i < eventRounds; i++) {
			playerQueue.AddRange (GetRandomizedPlayerList ());
		}
	}

	/// <summary>
	/// One entry per recorded vote, in vote order; voting power is not applied here.
	/// </summary>
	public Player[] GetBallots () {
		List<Player> ballotResults = new List<Player> ();
		for (int i = 0; i < votes.Count; i++) {
			ballotResults.Add (votes[i].forPlayer);
		}
		return ballotResults.ToArray ();
	}

	/// <summary>
	/// Takes from the front; null means the queue is empty.
	/// </summary>
	public Player PopPlayerQueue () {
		if (playerQueue == null || playerQueue.Count == 0) {
			return null;
		}
		Player poppedPlayer = playerQueue[0];
		playerQueue.RemoveAt (0);
		return poppedPlayer;
	}

	/// <summary>
	/// Also sets activePlayer to null when the queue is empty; the return value tells callers
	/// whether a turn remains.
	/// </summary>
	public bool PopNewActivePlayer () {
		activePlayer = PopPlayerQueue ();
		return !(activePlayer == null);
	}

	public int PlayersLeftInQueue () {
		return playerQueue.Count;
	}

	//	Voting 

	public struct Vote {
		/// <summary>
		/// The player receiving the vote, then the voter; both are fixed at construction.
		/// </summary>
		public readonly Player forPlayer;
		public readonly Player fromPlayer;
		public Vote (Player forPlayer, Player fromPlayer) {
			this.forPlayer = forPlayer;
			this.fromPlayer = fromPlayer;
		}
	}

	public void InitializePlayerVote () {
		votes = new List<Vote> ();
	}

	/// <summary>
	/// Ignored for players without an entry, meaning those added after the last seed.
	/// </summary>
	public void AddVotingPower (Player player, int delta) {
		if (votingPower.ContainsKey (player)) {
			votingPower[player] = votingPower[player] + delta;
		}
	}

	public int GetPlayerVotingPower (Player player) {
		if (votingPower.ContainsKey (player)) {
			return votingPower[player];
		}
		return 1;
	}

	public void VoteForPlayer (Player player, Player fromPlayer) {
		votes.Add (new Vote (player, fromPlayer));
	}

	public bool PlayerIsSilenced (Player player) {
		return silencedPlayers.Contains (player);
	}

	public bool ActivePlayerIsSilenced () {
		return PlayerIsSilenced (activePlayer);
	}

	/// <summary>
	/// A player added twice changes nothing, since the checks only use Contains; the list resets on
	/// each seed.
	/// </summary>
	public void SilencePlayer (Player player) {
		silencedPlayers.Add (player);
	}

	//	Unfortunately we needed to make all manipulations inside this class to avoid data persistance issues

	public bool PlayerCanVote (Player player) {
		return !PlayerIsSilenced (player);
	}

	public bool ActivePlayerCanVote () {
		return PlayerCanVote (activePlayer);
	}

	/// <summary>
	/// Draws a vote at random and removes it, so repeated calls reveal ballots in random order.
	/// Call only while VotesLeft() is above 0: with no votes, Range(0, 0) returns 0 and indexing
	/// throws.
	/// </summary>
	public Player PopRandomVote () {
		int r = UnityEngine.Random.Range (0, votes.Count);
		Player voteResult = votes[r].forPlayer;
		votes.RemoveAt (r);
		return voteResult;
	}

	public int VotesLeft () {
		return votes.Count;
	}

	//	Burb mechanic management

	public void KillPlayer (Player player, bool voteKill = false) {
		// Stores the player as voteKilledPlayer and gives them the "Dead" status effect.
		voteKilledPlayer = player;
		player.AddStatusEffect ("Dead");
	}

	/// <summary>
	/// The coroutine runs on this object, so disabling or destroying it stops pending actions.
	/// WaitForSeconds uses scaled time, so Pause holds them back.
	/// </summary>
	public void DoAfter (Action action, float delay) {
		StartCoroutine (DelayedAction (action, delay));
	}

	IEnumerator DelayedAction (Action action, float delay) {
		yield return new WaitForSeconds (delay);
		action ();
	}

	//	Reporting (used for win conditions)

	public int GetInitialTeamCount (Faction faction) {
		int result = 0;
		for (int i = 0; i < players.Count; i++) {
			if (players[i].playerInitialFaction == faction) {
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Uses CheckInitialFaction instead of the stored playerInitialFaction, so the result can
	/// differ from GetInitialTeamCount.
	/// </summary>
	public int GetApparentInitialTeamCount (Faction faction) {
		int result = 0;
		for (int i = 0; i < players.Count; i++) {
			if (players[i].CheckInitialFaction () == faction) {
				result++;
			}
		}
		return result;
	}

	/// <summary>
	/// Same count as GetFactionCount(Faction.Red).
	/// </summary>
	public int GetInfectedCount () {
		int result = 0;
		for (int i = 0; i < players.Count; i++) {
			if (players[i].playerFaction == Faction.Red) {
				result++;
			}
		}
		return result;
	}

	public int GetFactionCount (Faction faction) {
		return players.Count (player => player.playerFaction == faction);
	}
	public int GetApparentFactionCount (Faction faction) {
		return players.Count (player => player.CheckFaction () == faction);
	}

	/// <summary>
	/// Blue's condition is checked first, so Blue wins when both hold; None when neither does.
	/// </summary>
	public Faction GetWinningFaction () {

		if (Player.blueWinCondition (null)) {
			return Faction.Blue;
		} else if (Player.redWinCondition (null)) {
			return Faction.Red;
		}
		return Faction.None;
	}

	public void ToggleFastMode () {
		fastMode = !fastMode;
	}

	public void ToggleTimerEnabled () {
		timerEnabled = !timerEnabled;
	}

	public void ToggleImperfectInformation () {
		imperfectVirusInformation = !imperfectVirusInformation;
	}

	public void ToggleVariableVirusCount () {
		variableVirusCount = !variableVirusCount;
	}

	//	Gamestate, sounds

	public void Pause () {
		// timeScale 0 freezes scaled time, DoAfter delays included, until UnPause sets it back to
		// 1.
		Time.timeScale = 0;
		if (pauseMenuAnim) {
			pauseMenuAnim.SetBool ("In", true);
		}
		paused = true;
		if (OnPaused != null) {
			OnPaused ();
		}
	}

	public void UnPause () {
		Time.timeScale = 1;
		if (pauseMenuAnim) {
			pauseMenuAnim.SetBool ("In", false);
		}
		paused = false;
		if (OnUnPaused != null) {
			OnUnPaused ();
		}
	}

	/// <summary>
	/// paused only tracks changes made through Pause and UnPause.
	/// </summary>
	public void TogglePause () {
		if (paused) {
			UnPause ();
		} else {
			Pause ();
		}
	}


	public void ToggleSheet () {
		if (sheet) {
			sheet = false;
		} else {
			sheet = true;
		}
	}

	/// <summary>
	/// AudioListener.volume is global, so every sound in the scene is affected.
	/// </summary>
	public void Mute () {
		AudioListener.volume = 0;
	}

	public void UnMute () {
		AudioListener.volume = 1;
	}

	public void TransitionOut () { // transitions out all screen animations
		// Only UITransitions with screenControlled set animate out, and FindObjectsOfType returns
		// active objects only.
		foreach (UITransition t in FindObjectsOfType (typeof (UITransition)) as UITransition[]) {
			if (t.screenControlled)
				t.Out (false);
		}
		if (activeScreen != null && activeScreen.GetComponent<Screen> () != null)
			activeScreen.GetComponent<Screen> ().continued = true;
	}

	//	Gets the PropertyTable behind an event type
	public PropertyTable GetEventData (string eventId) {
		// Returns null for unknown IDs; if IDs repeat, the first match wins.
		return eventData.FirstOrDefault (eventTable => eventTable.ID == eventId);
	}

	//	Gets the PropertyTable behind a role type
	public PropertyTable GetRoleData (string roleId) {
		return roleData.FirstOrDefault (role => role.ID == roleId);
	}

	//	Gets the PropertyTable behind a status type
	public PropertyTable GetStatusData (string statusId) {
		return statusData.FirstOrDefault (statusTable => statusTable.ID == statusId);
	}

	public void AddBoughtPack (string packId) {
		
		// Product IDs ending in "sale" map to the same pack, so "abcsale" becomes "abc". Adding a
		// pack already owned does nothing.
		if (packId.EndsWith ("sale")) {
			packId = packId.Substring (0, packId.Length - 4);
		}
		if (boughtPacks.Contains (packId))
			return;

		//	Pack addition
		boughtPacks.Add (packId);

		Debug.LogFormat ("Add boughtpack {0}", packId);
	}

	public void RemoveBoughtPack (string packId) {
		
		// The same "sale" stripping lets either product ID remove the pack.
		if (packId.EndsWith ("sale")) {
			packId = packId.Substring (0, packId.Length - 4);
		}
		if (!boughtPacks.Contains (packId))
			return;
		//	Pack removal
		boughtPacks.Remove (packId);

		Debug.LogFormat ("Removed boughtpack {0}", packId);
	}

	/// <summary>
	/// Compares the ID as given, without the "sale" stripping.
	/// </summary>
	public bool HasBoughtPack (string packId) {
		return boughtPacks.Contains (packId);
	}

	public void OpenBuyPopup () {
		buyTab.SetUpState (false);
	}

	public void OpenReviewPopup () {
		reviewTab.SetUpState (false);
	}

	public void OpenLoopPopup () {
		loopTab.SetUpState (false);
	}

	public void ToggleRoles () {
		if (rolesEnabled) {
			rolesEnabled = false;
		} else if (!rolesEnabled) {
			rolesEnabled = true;
		}
	}

	public void SetRoleSelectionMode (RoleSelection newRoleSelection) {
		roleSelection = newRoleSelection;
	}

	/// <summary>
	/// The method group binds to the PropertyTable overload, counting unbanned events owned through
	/// a bought pack.
	/// </summary>
	public int GetEnabledEventCount () {
		return eventData.Count (IsEventEnabled);
	}

	/// <summary>
	/// Throws if the roster size has no redCount entry.
	/// </summary>
	public int GetRedCount () {
		return redCount[players.Count];
	}

	/// <summary>
	/// Does nothing when no blocker is assigned. Moving the blocker to the last sibling draws it
	/// above its siblings, so it receives UI input before them.
	/// </summary>
	public void SetInputBlocked (bool isBlocked) {
		if (inputBlocker == null)
			return;
		inputBlocker.SetActive (isBlocked);
		if (isBlocked) {
			inputBlocker.transform.SetAsLastSibling ();
		}
	}

}
