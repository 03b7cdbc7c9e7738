/*
 * Holds one player's game state and decides whether that player has won. The state covers the
 * real, initial and apparent faction, string status tags with optional target players, the event
 * tables already given, and vote protection. Init must run before each round: it clears that state
 * and puts the faction back to None, so the next SetFaction records a fresh initial faction.
 * HasWon combines per-player conditions with a faction rule that reads the vote-killed player and
 * the infected count from GameManager.Singleton.
 */
using System.Collections.Generic;
using System.Text;

public class Player {
    public delegate bool WinCondition(Player player);

    /// <summary>
    /// Blue wins when the vote-killed player is non-Blue and lacks "Strain", or when nobody was
    /// vote-killed and no one is infected.
    /// </summary>
    public static WinCondition blueWinCondition = delegate (Player player) {
        return (GameManager.Singleton.voteKilledPlayer != null && GameManager.Singleton.voteKilledPlayer.playerFaction != Faction.Blue &&
            !GameManager.Singleton.voteKilledPlayer.HasStatusEffect("Strain")) || (GameManager.Singleton.voteKilledPlayer == null
            && GameManager.Singleton.GetInfectedCount() == 0);
    };

    /// <summary>
    /// Used for every faction other than Blue, including None. It holds when nobody was
    /// vote-killed, or when a Blue player without "Strain" was. If the killed player has "Strain",
    /// neither this rule nor the Blue rule holds.
    /// </summary>
    public static WinCondition redWinCondition = delegate (Player player) {
        return GameManager.Singleton.voteKilledPlayer == null || (GameManager.Singleton.voteKilledPlayer.playerFaction == Faction.Blue &&
            !GameManager.Singleton.voteKilledPlayer.HasStatusEffect("Strain"));
    };

    public string playerName;
    private Faction initialFaction;
    private Faction faction;
    private Faction apparentFaction;
    /// <summary>
    /// All entries must hold, in addition to the faction rule, unless overrideWinCondition is set.
    /// </summary>
    private List<WinCondition> winConditions = new List<WinCondition>();
    private WinCondition overrideWinCondition;
    private List<string> statusEffectTags = new List<string>();
    /// <summary>
    /// Keyed by tag, so each tag can point at one target player.
    /// </summary>
    private Dictionary<string, Player> statusTargets = new Dictionary<string, Player>();
    private List<PropertyTable> events = new List<PropertyTable>();
    public int protectedVotes;
    /// <summary>
    /// Init does not reset this flag or playerName.
    /// </summary>
    public bool immunity;

    public Player()
    {
        playerName = string.Empty;
    }

    public Player(string name)
    {
        playerName = TextUtils.Capitalize(name);
    }

    public Faction playerInitialFaction
    {
        get { return initialFaction; }
    }

    public Faction playerFaction
    {
        get { return faction; }
    }

    public string[] StatusEffects
    {
        get { return statusEffectTags.ToArray(); }
    }

    public void Init()
    {
        // Tags are cleared before SetFaction(None) below, so a leftover "Loyal" or "Ambassador"
        // tag cannot block the reset.
        winConditions = new List<WinCondition>();
        overrideWinCondition = null;
        statusEffectTags = new List<string>();
        statusTargets = new Dictionary<string, Player>();
        events = new List<PropertyTable>();
        apparentFaction = Faction.None;
        protectedVotes = 0;
        SetFaction(Faction.None);
    }

    /// <summary>
    /// Returns false when nothing changed. While the faction is None, any value is accepted and is
    /// also stored as the initial faction. For example, after Init, SetFaction(Red) gives initial
    /// Red; a later SetFaction(Blue) changes only the current faction. Once a faction is set,
    /// "Loyal", "Ambassador" or an unchanged value refuses the change.
    /// </summary>
    public bool SetFaction(Faction newFaction)
    {
        if (faction != Faction.None)
        {
            if (HasStatusEffect("Loyal") || HasStatusEffect("Ambassador") || newFaction == faction)
            {
                return false;
            }
        }
        if (faction == Faction.None)
        {
            initialFaction = newFaction;
        }
        faction = newFaction;
        return true;
    }

    public void SetApparentFaction(Faction newFaction)
    {
        apparentFaction = newFaction;
    }

    /// <summary>
    /// An apparent faction other than None masks the real one; None means a check shows the truth.
    /// </summary>
    public Faction CheckFaction()
    {
        return apparentFaction != Faction.None ? apparentFaction : faction;
    }

    public Faction CheckInitialFaction()
    {
        return apparentFaction == Faction.None ? initialFaction : apparentFaction;
    }

    /// <summary>
    /// Puts the faction name and then each tag on its own line, e.g. "Red\nLoyal".
    /// </summary>
    public string GetStatusText()
    {
        var output = new StringBuilder(faction.ToString());
        for (var i = 0; i < statusEffectTags.Count; i++)
        {
            output.Append("\n");
            output.Append(statusEffectTags[i]);
        }
        return output.ToString();
    }

    public void AddWinCondition(WinCondition condition)
    {
        winConditions.Add(condition);
    }

    public void SetOverrideWinCondition(WinCondition condition)
    {
        overrideWinCondition = condition;
    }

    /// <summary>
    /// An override replaces every other rule. Otherwise &amp;&amp; stops calling the remaining
    /// conditions once one fails, and an empty list leaves only the faction rule.
    /// </summary>
    public bool HasWon()
    {
        if (overrideWinCondition != null)
        {
            return overrideWinCondition(this);
        }
        var won = true;
        for (var i = 0; i < winConditions.Count; i++)
        {
            won = won && winConditions[i](this);
        }
        var factionCondition = playerFaction == Faction.Blue ? blueWinCondition : redWinCondition;
        won = won && factionCondition(this);
        return won;
    }

    public void AddStatusEffect(string tag)
    {
        statusEffectTags.Add(tag);
    }

    /// <summary>
    /// Dictionary.Add throws if the tag already has a target.
    /// </summary>
    public void AddStatusTarget(string tag, Player target)
    {
        statusTargets.Add(tag, target);
    }

    public Player GetStatusTarget(string tag)
    {
        return statusTargets.ContainsKey(tag) ? statusTargets[tag] : null;
    }

    public bool HasStatusEffect(string tag)
    {
        return statusEffectTags.Contains(tag);
    }

    /// <summary>
    /// Rejects an event whose ID matches one already given, or whose Category matches one already
    /// given. Category 0 never blocks, so two different events with Category 0 are both allowed,
    /// but two with Category 3 are not.
    /// </summary>
    public bool CanGetEvent(PropertyTable eventData)
    {
        for (var i = 0; i < events.Count; i++)
        {
            if (eventData["ID"].AsString == events[i]["ID"].AsString ||
                (eventData["Category"].AsInt != 0 && eventData["Category"].AsInt == events[i]["Category"].AsInt))
            {
                return false;
            }
        }
        return true;
    }

    public void GiveEvent(PropertyTable eventData)
    {
        events.Add(eventData);
    }

    /// <summary>
    /// Returns null when no event has been given yet.
    /// </summary>
    public PropertyTable GetLastEvent()
    {
        if (events.Count > 0)
        {
            return events[events.Count - 1];
        }
        return null;
    }

    public void ProtectFromVote()
    {
        protectedVotes += 1;
    }
}
