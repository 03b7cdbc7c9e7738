/*
 * Plays the post-vote result reveal as a timed state machine driven from Update. Init makes the
 * vote-killed player the active player and records his starting colour. It sorts every player's
 * known status tables: the killed player's FlipFaction statuses go to activeStatusData, and other
 * WinCondition statuses go to otherStatusData. Update then walks one shared timer through State in
 * order: it flips the faction logo per status, announces the winning faction, adds one banner per
 * other player's win condition, and finally shows the continue banner. currentStatus indexes
 * whichever list is being revealed and is reset to 0 between phases.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerResultScreen : Screen
{
    /// <summary>
    /// Pairs a player with one status table, so a player with several matching win-condition
    /// statuses gets one banner per status.
    /// </summary>
    private struct PlayerStatusData
    {
        public PlayerStatusData(Player player, PropertyTable statusData)
        {
            this.player = player;
            this.statusData = statusData;
        }

        public Player player;
        public PropertyTable statusData;
    }

    /// <summary>
    /// Update's final block compares states by order (currentState &lt; State.End), so End must
    /// stay the last value.
    /// </summary>
    enum State
    {
        Initial, ActivePlayerFaction, ActivePlayerPreStatus, ActivePlayerStatus,
        WinnerReveal, OtherPlayers, EndDelay, End
    }

    [SerializeField] private Animator factionLogo;

    [SerializeField] private GameObject playerStatusBanner;
    [SerializeField] private GameObject inBetweenBanner;
    [SerializeField] private GameObject winnerBanner;
    [SerializeField] private GameObject otherPlayerStatusBanner;

    [SerializeField] private RectTransform otherStatusHolder;

    [SerializeField] private Text activePlayerName;

    /// <summary>
    /// Rate factor for the per-frame Lerp of the holder's position; it is multiplied by
    /// Time.deltaTime, so higher values snap faster.
    /// </summary>
    [SerializeField] private float otherStatusHolderSnap;

    [SerializeField] private UITransition continueBanner;

    [Header("Timing")]
    [SerializeField] private float startFlippingDelay;
    [SerializeField] private float activePlayerRevealDelay;
    [SerializeField] private float activePlayerPreStatusDelay;
    [SerializeField] private float activePlayerStatusRevealDelay;
    [SerializeField] private float otherPlayerStatusRevealDelay;
    [SerializeField] private float shrinkDelay;
    [SerializeField] private float winningFactionRevealDelay;
    [SerializeField] private float endDelay;
    [SerializeField] private float addedDelayPerStatus;
    [SerializeField] private float tieRevealDelay;
    [SerializeField] private float tieShrinkDelay;

    /// <summary>
    /// Each state subtracts its own delay instead of zeroing the timer, so overshoot carries over.
    /// For example, with a delay of 1.0 and the timer at 1.03, the next state starts with 0.03
    /// already counted.
    /// </summary>
    private float timer;

    [Header("StatusBannerPositioning")]
    [SerializeField] private float topOffset;
    [SerializeField] private float spacing;

    private PropertyTable[] allStatusData;

    /// <summary>
    /// Shared index into activeStatusData during the active-player phases and into otherStatusData
    /// during OtherPlayers.
    /// </summary>
    private int currentStatus;

    private State currentState;

    private bool isRed;

    private Player killedPlayer;

    /// <summary>
    /// Starts at the inspector value and is incremented per banner, so banners take consecutive
    /// sibling slots in creation order.
    /// </summary>
    [SerializeField] private int statusBannerChildIndex;

    private System.Collections.Generic.List<PropertyTable> activeStatusData = new System.Collections.Generic.List<PropertyTable>();
    private System.Collections.Generic.List<PlayerStatusData> otherStatusData = new System.Collections.Generic.List<PlayerStatusData>();

    public override void Init()
    {
        killedPlayer = GameManager.Singleton.voteKilledPlayer;
        // activePlayer becomes null when nobody was voted out; the rest of Init and Update check
        // killedPlayer before using it.
        GameManager.Singleton.activePlayer = killedPlayer;

        factionLogo.SetBool("PlayerKilled", killedPlayer != null);
        if (killedPlayer != null)
        {
            activePlayerName.text = killedPlayer.playerName;
            // Uses the initial faction, not the current one, because the logo replays each
            // FlipFaction status on top of the starting colour.
            isRed = GameManager.Singleton.activePlayer.playerInitialFaction == Faction.Red;
        }
        else
        {
            activePlayerName.text = Localizer.Singleton.GetString("NoPlayerKilled");
        }

        factionLogo.SetBool("In", true);

        // Find all the status effects from all players and store them
        Player[] players = GameManager.Singleton.GetPlayers();
        allStatusData = GameManager.Singleton.StatusData;
        foreach (var player in players)
        {
            var statusEffects = player.StatusEffects;
            foreach (var statusTag in statusEffects)
            {
                // Status tags are matched by table ID. A tag with no table is skipped.
                var statusTable = allStatusData.FirstOrDefault( propertyTable => propertyTable.ID == statusTag );
                if (statusTable == null) continue;

                // The killed-player check comes first, so a killed player's status that has both
                // FlipFaction and WinCondition goes only into activeStatusData.
                if (player == killedPlayer && statusTable.Contains("FlipFaction"))
                {
                    activeStatusData.Add(statusTable);
                }
                else if (statusTable.Contains("WinCondition"))
                {
                    otherStatusData.Add( new PlayerStatusData(player, statusTable) );
                }
            }
        }

        base.Init();

        // Hide the continue banner for starters
        continueBanner.SetIn(false, false);
    }

    public override void Update()
    {
        base.Update();

        timer += Time.deltaTime;

        // The state blocks below are separate ifs, not else-ifs. If the timer still exceeds the
        // next state's delay after a subtraction, several states can advance in the same frame.
        if (currentState == State.Initial && timer >= startFlippingDelay)
        {
            if(killedPlayer != null)
            {
                factionLogo.SetBool("IsRed", isRed);
                factionLogo.SetTrigger("StartFlipping");

                currentState = State.ActivePlayerFaction;

                NewStatusBanner(Localizer.Singleton.GetString("WorkedFor"), isInBetween: true);
            }
            else
            {
                currentState = State.WinnerReveal;
                // With no killed player, the serialized reveal delay is overwritten by the tie
                // delay for the rest of this component's life. Shrink is scheduled by
                // GameManager.DoAfter, independently of the timer.
                winningFactionRevealDelay = tieRevealDelay;
                GameManager.Singleton.DoAfter(() => factionLogo.SetTrigger("Shrink"), tieShrinkDelay);
            }

            timer -= startFlippingDelay;
        }

        // Reveal the active player faction, go into status effect reveal after
        if (currentState == State.ActivePlayerFaction && timer >= activePlayerRevealDelay)
        {
            timer -= activePlayerRevealDelay;

            // Without flip statuses, the status phases are skipped and the reveal goes straight to
            // the winner.
            if (activeStatusData != null && activeStatusData.Count > 0)
            {
                currentState = State.ActivePlayerPreStatus;
            }
            else
            {
                currentState = State.WinnerReveal;

                GameManager.Singleton.DoAfter(() => factionLogo.SetTrigger("Shrink"), shrinkDelay);
            }
        }

        // Active player status before they are killed
        if (currentState == State.ActivePlayerPreStatus && timer >= activePlayerPreStatusDelay)
        {
            // Each status is preceded by its own KilledStatusChange banner, because the state
            // loops back to ActivePlayerPreStatus for every entry.
            NewStatusBanner(Localizer.Singleton.GetString("KilledStatusChange"), isInBetween: true);

            timer -= activePlayerPreStatusDelay;
            currentState = State.ActivePlayerStatus;
        }

        // Active players status
        if (currentState == State.ActivePlayerStatus && timer >= activePlayerStatusRevealDelay)
        {
            NewStatusBanner(activeStatusData[currentStatus]["Name"].AsString.ToUpper());

            // Each flipping status toggles the colour. For example, starting red with two flips
            // gives blue, then red again.
            if (activeStatusData[currentStatus]["FlipFaction"].AsBool)
            {
                isRed = !isRed;
                factionLogo.SetBool("IsRed", isRed);
            }

            timer -= activePlayerStatusRevealDelay;
            ++currentStatus;
            if (currentStatus >= activeStatusData.Count)
            {
                currentStatus = 0;
                currentState = State.WinnerReveal;
                GameManager.Singleton.DoAfter(() => factionLogo.SetTrigger("Shrink"), shrinkDelay);
            }
            else
            {
                currentState = State.ActivePlayerPreStatus;
            }
        }

        // The winning faction reveal
        if (currentState == State.WinnerReveal && timer >= winningFactionRevealDelay)
        {
            GameObject winnerObj = Instantiate(winnerBanner);
            winnerObj.transform.SetParent(this.transform, false);
            winnerObj.transform.localScale = Vector3.one;

            string winnerString = string.Empty;
            // A Strain status on the killed player overrides the faction result. Otherwise a
            // killed Red player gives BlueWins, and a killed Blue player or no killed player gives
            // RedWins. This uses the current playerFaction, not the animated isRed.
            if (killedPlayer != null && killedPlayer.HasStatusEffect("Strain"))
            {
                winnerString = Localizer.Singleton.GetString("ScapegoatWins");
                winnerString = TextUtils.ReplacePlaceholders(winnerString, false);
            }
            else
            {
                winnerString = Localizer.Singleton.GetString(killedPlayer != null && killedPlayer.playerFaction == Faction.Red ? "BlueWins" : "RedWins");
            }
            winnerObj.GetComponentInChildren<Text>().text = winnerString;

            timer -= winningFactionRevealDelay;
            // With no win-condition statuses, the OtherPlayers phase is skipped.
            currentState = otherStatusData.Count > 0 ? State.OtherPlayers : State.EndDelay;
        }

        // Status banner for each other player
        if (currentState == State.OtherPlayers && timer >= otherPlayerStatusRevealDelay)
        {
            Player otherPlayer = otherStatusData[currentStatus].player;
            PropertyTable statusData = otherStatusData[currentStatus].statusData;

            GameObject otherStatusObj = Instantiate(otherPlayerStatusBanner);
            otherStatusObj.transform.SetParent(otherStatusHolder, false);

            // targetPlayer is overwritten for each banner before its win-condition text is filled
            // in. After the loop it holds the target of the last banner shown.
            GameManager.Singleton.targetPlayer = otherPlayer.GetStatusTarget(statusData.ID);

            StatusBanner banner = otherStatusObj.GetComponent<StatusBanner>();
            banner.playerName.text = otherPlayer.playerName.ToUpper();
            banner.winCondition.text = TextUtils.ReplacePlaceholders(statusData["WinCondition"].AsString, false);

            string resultString = otherPlayer.HasWon() ? "PlayerWon" : "PlayerLost";
            banner.resultText.text = Localizer.Singleton.GetString(resultString);

            timer -= otherPlayerStatusRevealDelay;
            ++currentStatus;
            if (currentStatus >= otherStatusData.Count)
            {
                currentStatus = 0;
                currentState = State.EndDelay;
            }
        }

        if (currentState == State.EndDelay && timer >= endDelay)
        {
            // Turning the flag on lets the base Update show the finger button once CanContinue
            // allows it.
            hasFingerButton = true;
            continueBanner.SetIn(true, false);

            currentState = State.End;
        }

        // Until End, eases the holder's y toward how far it overflows its parent, which keeps its
        // bottom in view. For example, a 900-high holder in a 600-high parent targets y = 300,
        // while a 400-high holder targets 0.
        if (currentState < State.End)
        {
            // Bottom lock down but only if the panel is too big for the container
            var maximumHeight = (otherStatusHolder.transform.parent as RectTransform).sizeDelta.y;
            var heightDifference = otherStatusHolder.sizeDelta.y - maximumHeight;
            var clampedHeight = Mathf.Max(heightDifference, 0.0f);
            Vector2 newPos = new Vector2() { x =  otherStatusHolder.anchoredPosition.x, y = clampedHeight };
            otherStatusHolder.anchoredPosition = Vector2.Lerp(otherStatusHolder.anchoredPosition, newPos, Time.deltaTime * otherStatusHolderSnap);
        }
    }

    /// <summary>
    /// Creates one banner under this screen at the next sibling index. isInBetween picks the
    /// connector prefab instead of the status prefab.
    /// </summary>
    private void NewStatusBanner(string text, bool isInBetween = false)
    {
        GameObject bannerObj = Instantiate( isInBetween ? inBetweenBanner : playerStatusBanner );
        bannerObj.transform.SetParent(this.transform, false);
        bannerObj.transform.SetSiblingIndex(statusBannerChildIndex++);
        bannerObj.transform.localScale = Vector3.one;

        // Randomize the rotation of the status banner
        bannerObj.transform.Rotate(new Vector3(0, 0, Random.Range(-4, 4)));

        bannerObj.GetComponentInChildren<Text>().text = text;
    }

    public override void Continue()
    {
        // Hide the faction logo
        factionLogo.SetBool("In", false);

        base.Continue();
    }
}
