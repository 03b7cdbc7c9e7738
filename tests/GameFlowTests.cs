// The game after the start screen, played through the host as the players would: sides and roles dealt, role
// reveal, event round, discussion and vote, count, result reveal, end screen and restart (JOBS.md 3-5, 7-10, 13,
// 15, 18), and the rules they rest on, read from the game's own state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameFlowTests
{
	static readonly string[] Seven = { "Anna", "Bert", "Carla", "Dario", "Elin", "Fay", "Gus" };
	static readonly string[] Five = Seven.Take(5).ToArray();
	Driver d;
	string dir;
	static GameManager Gm => GameManager.Singleton;
	static Player[] Players => Gm.GetPlayers();
	static Player P(string name) => Players.First(p => p.playerName == name);
	List<string> Texts() => d.Texts();
	/// <summary>The screen's time left as its timer shows it.</summary>
	static string Clock() => TimeSpan.FromSeconds(Math.Floor(Gm.GetScreenTimeRemaining())).ToString(@"mm\:ss");

	/// <summary>A fresh host on its own data folder: the given lines, then the names typed and continued; returns what
	/// they printed.</summary>
	string Begin(string[] names, int seed = 1, params string[] before)
	{
		dir = Path.Combine(Path.GetTempPath(), "gameflow-" + Guid.NewGuid());
		d = new Driver(seed, dir);
		var log = new StringBuilder();
		foreach (var line in before.Concat(names.Select(n => "type " + n)))
			log.Append(d.Do(line));
		return log.Append(d.Do("next")).ToString();
	}

	/// <summary>Starts games with seeds 1, 2, ... until, at the named screen, the cards dealt are what the test needs;
	/// returns that seed (a game replays the same with it).</summary>
	int BeginWhere(string[] names, string screen, Func<bool> deal, string option = null, params string[] before)
	{
		for (int seed = 1; seed <= 40; seed++)
		{
			Begin(names, seed, before);
			PlayTo(screen, null, option);
			if (deal())
				return seed;
		}
		throw new Xunit.Sdk.XunitException("no such deal in 40 seeds");
	}

	static bool HiddenDealt() => Gm.playerOrder.Any(p => p.GetLastEvent()["Hidden"].AsBool);

	/// <summary>Plays on as the players would until the named screen is up: picks what a picker asks for (on the vote,
	/// the name vote gives), taps option where a card offers it, holds the finger button or restart, waits while
	/// neither is shown.</summary>
	string PlayTo(string screen, Func<Player, string> vote = null, string option = null)
	{
		var log = new StringBuilder();
		for (int i = 0; i < 300 && d.ScreenName != screen; i++)
		{
			var picker = Gm.activeScreen.GetComponentInChildren<PlayerPicker>();
			if (picker != null && vote != null && d.ScreenName == "VoteScreen")
				log.Append(d.Do("tap " + vote(Gm.activePlayer)));
			else if (picker != null)
				foreach (var t in picker.GetComponentsInChildren<Text>())
					if (!picker.PicksMade())
						log.Append(d.Do("tap " + t.text));
			if (option != null && Gm.activeScreen.GetComponentsInChildren<Text>().Any(t => t.text == option))
				log.Append(d.Do("tap " + option));
			string o = d.Do(d.ScreenName == "EndScreen" ? "hold Hold to restart 2" : "next");
			log.Append(o);
			if (o.Contains("refused"))
				log.Append(d.Do("wait 1"));
		}
		Assert.Equal(screen, d.ScreenName);
		Assert.DoesNotContain("error:", log.ToString());
		return log.ToString();
	}

	/// <summary>Everyone votes for the first red; that red votes for the first other player.</summary>
	static string VoteOutARed(Player voter)
	{
		var red = Players.First(p => p.playerFaction == Faction.Red);
		return (voter == red ? Players.First(p => p != red) : red).playerName;
	}

	[Fact]
	public void Job3_DealsSidesFromTheTeamConfigRolesByModeAndRounds()
	{
		// The setup shows roles on and one card round until tapped.
		Assert.Contains("+ (Check1)\n+ Card rounds\n+ (Rounds0)", Begin(Seven, 1, "tap Roles", "tap Custom"));
		Assert.Contains("+ (Rounds1)", d.Do("tap Card rounds"));
		Assert.Contains("3 Red spies hide among you. Pass the phone around: each of you sees your secret side in private.", d.Do("next"));
		Assert.Equal(3, Gm.GetInfectedCount());
		// Custom: every role not disabled is dealt first, in file order, to each side.
		string Roles(Faction f) => string.Join(" ", Players.Where(p => p.playerFaction == f).Select(p => Gm.GetPlayerRoleData(p).ID).OrderBy(r => r));
		Assert.Equal("FakeBlue LoyalRed LyingRed", Roles(Faction.Red));
		Assert.Equal("BlueAgent FakeRed LoyalBlue LyingBlue", Roles(Faction.Blue));
		// Two card rounds: every player is queued twice.
		PlayTo("EventDescriptionScreen");
		Assert.Equal(13, Gm.PlayersLeftInQueue());
	}

	[Fact]
	public void ANewGamePlaysOneCardRoundUntilCardRoundsIsTappedAgain()
	{
		Begin(Five);
		d.Do("tap Card rounds");
		PlayTo("EndScreen", VoteOutARed);
		PlayTo("EditableStartScreen");
		d.Do("next");
		PlayTo("EventDescriptionScreen");
		Assert.Equal(4, Gm.PlayersLeftInQueue());
	}

	[Fact]
	public void Job4_EachPlayerSeesTheirSideAndTheOtherRedsBehindAGuard()
	{
		Begin(Five);
		PlayTo("RoleGuardScreen");
		var seen = new List<string>();
		while (d.ScreenName == "RoleGuardScreen")
		{
			var player = Gm.activePlayer;
			seen.Add(player.playerName);
			Assert.Contains("Pass the phone to", Texts());
			Assert.Contains(player.playerName.ToUpper(), Texts());
			string role = d.Do("next");
			Assert.Contains("screen: RoleScreen", role);
			var reds = Players.Where(p => p != player && p.playerFaction == Faction.Red).Select(p => p.playerName).ToList();
			if (player.playerFaction == Faction.Red)
				Assert.Contains("+ You are a Red spy\n+ You are a Red spy. Stay hidden and get a Blue agent voted out.\n+ There is one other Red spy.\n+ " + reds.Single() + "\n", role);
			else
			{
				Assert.Contains("+ You work for Blue\n+ You work for Blue. Find the Red spies and vote one of them out.\n+ Red spies in the game:\n+ 2\n", role);
				Assert.Empty(Texts().Intersect(reds));
			}
			d.Do("next");
		}
		Assert.Equal("EventStartScreen", d.ScreenName);
		Assert.Equal(Five, seen.OrderBy(n => n));
		// The guard before the cards can go back to the screen before it.
		Assert.Contains("screen: GuardScreen", d.Do("next"));
		Assert.Contains("screen: EventStartScreen", d.Do("tap Back"));
	}

	[Fact]
	public void RedListShowsPlantsAndHidesLoneWolvesWhateverCardsWouldShow()
	{
		Begin(Seven, 1, "tap Roles", "tap Custom");
		PlayTo("RoleGuardScreen");
		var lists = new Dictionary<string, string>();
		for (; d.ScreenName == "RoleGuardScreen"; d.Do("next"))
		{
			var player = Gm.activePlayer;
			d.Do("next");
			var list = Gm.activeScreen.transform.Find("Infected/OtherRedsBlock/List").GetComponentsInChildren<Text>();
			lists[Gm.GetPlayerRoleData(player).ID] = string.Join(" ", list.Select(t => Gm.GetPlayerRoleData(P(t.text)).ID).OrderBy(r => r));
		}
		// The liar (LyingRed, seen Blue by cards) is listed, the lone wolf (FakeBlue) is not, the plant (FakeRed, Blue) is;
		// the shady agent (LyingBlue, seen Red by cards) is not. Blue players see no list.
		Assert.Equal("FakeRed LoyalRed", lists["LyingRed"]);
		Assert.Equal("FakeRed LyingRed", lists["LoyalRed"]);
		Assert.Equal("FakeRed LoyalRed LyingRed", lists["FakeBlue"]);
		Assert.All(new[] { "LoyalBlue", "LyingBlue", "FakeRed", "BlueAgent" }, r => Assert.Equal("", lists[r]));
	}

	[Fact]
	public void Job5_EachPlayerInTurnGetsAPublicDescriptionHiddenOnesMaskedThenTheirCardThenTheWait()
	{
		Begin(Five, BeginWhere(Five, "VoteStartScreen", HiddenDealt));
		PlayTo("EventDescriptionScreen");
		var turns = new List<string>();
		int hidden = 0;
		while (d.ScreenName == "EventDescriptionScreen")
		{
			var player = Gm.activePlayer;
			var card = Gm.GetActivePlayerEventData();
			turns.Add(player.playerName);
			var texts = Texts();
			Assert.Contains(player.playerName, texts);
			if (card["Hidden"].AsBool)
			{
				hidden++;
				Assert.Contains("Secret Card", texts);
				Assert.Contains(player.playerName + " got a secret card. What it does stays hidden.", texts);
				Assert.DoesNotContain(card["Name"].AsString, texts);
			}
			else
			{
				Assert.Contains(card["Name"].AsString, texts);
				Assert.Contains(card["Description"].AsString.Replace("$PLAYER$", player.playerName), texts);
			}
			Assert.Contains("screen: " + card.ID, d.Do("next"));
			Assert.Contains(card["Name"].AsString, Texts());
			Assert.Contains("Keep this screen hidden", Texts());
			PlayTo(turns.Count < 5 ? "EventWaitingScreen" : "VoteStartScreen");
			if (d.ScreenName == "EventWaitingScreen")
			{
				Assert.Contains("Pass the phone", Texts());
				d.Do("wait 4");
			}
		}
		Assert.Equal("VoteStartScreen", d.ScreenName);
		Assert.True(hidden > 0, "no hidden card dealt");
		Assert.Equal(Five, turns.OrderBy(n => n));
	}

	[Fact]
	public void Job7_DiscussionListsTheCardsThenEachVoterPicksSilencedSkippedDefectorBlind()
	{
		BeginWhere(Seven, "VoteStartScreen", () => Players.Any(Gm.PlayerIsSilenced) && Players.Any(p => p.HasStatusEffect("BlueDefector")), "Defect");
		var texts = Texts();
		Assert.Contains("Discuss! Who is lying?", texts);
		Assert.Contains(Clock(), texts);
		int n = 0;
		foreach (var p in Gm.playerOrder)
		{
			var card = p.GetLastEvent();
			Assert.Equal("- " + p.playerName, texts[texts.IndexOf(++n + ". " + (card["Hidden"].AsBool ? "Secret Card" : card["Name"].AsString)) + 1]);
		}
		var voters = new List<Player>();
		for (d.Do("next"); d.ScreenName == "VoteGuardScreen"; d.Do("next"))
		{
			var voter = Gm.activePlayer;
			voters.Add(voter);
			Assert.Contains("screen: VoteScreen", d.Do("next"));
			var listed = Gm.activeScreen.GetComponentInChildren<PlayerPicker>().GetComponentsInChildren<Text>().Select(t => t.text).ToList();
			Assert.DoesNotContain(voter.playerName, listed);
			if (voter.HasStatusEffect("BlueDefector"))
			{
				Assert.Contains("You defected to Red, so you cannot vote. Just continue.", Texts());
				Assert.True(Gm.activeScreen.transform.Find("Players").position.x >= 10000);
				continue;
			}
			Assert.Contains("Pick the player you want to vote out.", Texts());
			Assert.Equal(Seven.Length - 1, listed.Count);
			Assert.Contains("refused: the finger button is not on screen", d.Do("next"));
			d.Do("tap " + listed[0]);
		}
		Assert.Equal("VoteResultsScreen", d.ScreenName);
		Assert.Equal(Players.Where(p => !Gm.PlayerIsSilenced(p)).OrderBy(p => p.playerName), voters.OrderBy(p => p.playerName));
	}

	[Fact]
	public void VotesCountOnceForEachUnitOfPowerAndAShieldAbsorbsTheFirst()
	{
		Player shielded = null, strong = null;
		BeginWhere(Five, "VoteGuardScreen", () =>
		{
			shielded = Players.FirstOrDefault(p => p.protectedVotes > 0);
			strong = Players.FirstOrDefault(p => Gm.GetPlayerVotingPower(p) == 2 && Gm.PlayerCanVote(p) && p != shielded);
			return shielded != null && strong != null;
		});
		var other = Players.First(p => p != shielded && p != strong);
		int shield = shielded.protectedVotes, against = Gm.GetBallots().Count(b => b == shielded), early = Gm.Votes.Count(v => v.fromPlayer == strong);
		int power = Players.Where(p => p != shielded && p != strong && Gm.PlayerCanVote(p) && !p.HasStatusEffect("BlueDefector")).Sum(Gm.GetPlayerVotingPower);
		PlayTo("VoteResultsScreen", v => v == strong || v == shielded ? other.playerName : shielded.playerName);
		Assert.Equal(early + 2, Gm.Votes.Count(v => v.fromPlayer == strong));
		Assert.Equal(against + Math.Max(0, power - shield), Gm.GetBallots().Count(b => b == shielded));
		Assert.Equal(Math.Max(0, shield - power), shielded.protectedVotes);
	}

	[Fact]
	public void Job8_BallotsAreRevealedAndCountedAndTheClearLeaderIsVotedOut()
	{
		Begin(Five);
		PlayTo("VoteResultsScreen", VoteOutARed);
		var red = Players.First(p => p.playerFaction == Faction.Red);
		Assert.Contains("The votes are in. Hold to count them.", Texts());
		d.Do("next");
		Assert.DoesNotContain("The votes are in. Hold to count them.", Texts());
		string count = PlayTo("PlayerResultScreen");
		var votes = Gm.GetBallots().GroupBy(b => b).ToDictionary(g => g.Key, g => g.Count());
		Assert.True(votes[red] > votes.Where(v => v.Key != red).Select(v => v.Value).DefaultIfEmpty().Max());
		for (int i = 1; i <= votes[red]; i++)
			Assert.Contains("+ " + i + "\n", count);
		Assert.Contains("+ " + red.playerName + "\n", count);
		Assert.Same(red, Gm.voteKilledPlayer);
		Assert.True(red.HasStatusEffect("Dead"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ATieForFirstOrNoBallotAtAllVotesNobodyOut(bool shieldEveryone)
	{
		// Only plain votes this round: no early votes, double votes, shields, brig or defectors.
		BeginWhere(Five, "VoteGuardScreen", () => Gm.GetBallots().Length == 0 && Players.All(p => Gm.PlayerCanVote(p)
			&& Gm.GetPlayerVotingPower(p) == 1 && p.protectedVotes == 0 && !p.HasStatusEffect("BlueDefector")));
		// Shields for two votes each absorb every ballot below.
		if (shieldEveryone)
			foreach (var p in Players.Concat(Players))
				p.ProtectFromVote();
		var to = new Dictionary<string, string> { { "Anna", "Bert" }, { "Bert", "Anna" }, { "Carla", "Anna" }, { "Dario", "Bert" }, { "Elin", "Carla" } };
		PlayTo("PlayerResultScreen", v => to[v.playerName]);
		Assert.Equal(shieldEveryone ? new string[0] : new[] { "Anna", "Anna", "Bert", "Bert", "Carla" }, Gm.GetBallots().Select(b => b.playerName).OrderBy(b => b));
		Assert.Null(Gm.voteKilledPlayer);
		Assert.DoesNotContain(Players, p => p.HasStatusEffect("Dead"));
		Assert.Contains("Nobody was voted out", Texts());
		d.Do("wait 3");
		Assert.Contains("Red wins!", Texts());
	}

	[Fact]
	public void Job9_ResultShowsTheVotedOutSideItsChangesAndTheWinners()
	{
		Player defector = null;
		BeginWhere(Five, "VoteStartScreen", () => (defector = Players.FirstOrDefault(p => p.HasStatusEffect("RedDefector"))) != null, "Defect");
		string reveal = PlayTo("PlayerResultScreen", v => v == defector ? Players.First(p => p != v).playerName : defector.playerName);
		Assert.Same(defector, Gm.voteKilledPlayer);
		Assert.Contains(defector.playerName, Texts());
		Assert.DoesNotContain("Continue", Texts());
		// The continue banner slid out (PivotOut) and is off until the reveals are done.
		var banner = Gm.activeScreen.transform.Find("ContinueBanner").gameObject;
		Assert.False(banner.activeSelf);
		reveal = reveal.Substring(reveal.IndexOf("screen: PlayerResultScreen")) + d.Do("wait 8");
		// Shown Red first (the side dealt), then flipped by the status that changed the side; a Blue voted out: Red wins.
		Assert.Matches("worked for\n(.|\n)*and then\n\\+ DEFECTED TO BLUE\n(.|\n)*Red wins!\n(.|\n)*Continue\n", reveal);
		var logo = Gm.activeScreen.transform.Find("FactionLogo").GetComponent<Animator>();
		Assert.False(logo.GetBool("IsRed"));
		Assert.True(logo.GetBool("PlayerKilled"));
		Assert.Equal(2, Texts().Count(t => t == "Continue"));
		Assert.True(banner.activeSelf);
		PlayTo("EndScreen");
	}

	[Fact]
	public void WinConditionsFollowTheVotedOutSideAndEachPlayersStatus()
	{
		Player defector = null;
		BeginWhere(Five, "VoteStartScreen", () => (defector = Players.FirstOrDefault(p => p.HasStatusEffect("RedDefector"))) != null
			&& Players.Count(p => p.playerFaction == Faction.Red) == 1, "Defect");
		var red = Players.Single(p => p.playerFaction == Faction.Red);
		// The defector wins with Blue only if no Red votes for them: the last red does.
		PlayTo("PlayerResultScreen", v => (v == red ? defector : red).playerName);
		Assert.Equal(Faction.Blue, Gm.GetWinningFaction());
		Assert.Contains("+ " + defector.playerName.ToUpper() + "\n+ Wins with Blue, but only if no Red player voted for them.\n+ Lost\n", PlayTo("EndScreen"));
		Assert.All(Players, p => Assert.Equal(p.playerFaction == Faction.Blue && p != defector, p.HasWon()));
		// Had the voted-out red been a scapegoat (Strain), both sides would lose.
		red.AddStatusEffect("Strain");
		Assert.Equal(Faction.None, Gm.GetWinningFaction());
		Assert.DoesNotContain(Players, p => p.HasWon());
	}

	[Fact]
	public void Job10_EndScreenListsWinnersAndLosersWithIconsThenHoldingRestartReturnsToTheNames()
	{
		Begin(Five);
		int events = UnityEngine.Analytics.Analytics.events.Count;
		PlayTo("EndScreen", VoteOutARed);
		d.Do("wait 3");
		var texts = Texts();
		foreach (var p in Players)
			Assert.Equal(p.HasWon(), texts.IndexOf(p.playerName) < texts.IndexOf("Losers"));
		Assert.True(texts.IndexOf("Winners") < texts.IndexOf("Losers"));
		var logged = UnityEngine.Analytics.Analytics.events.Skip(events).ToList();
		Assert.Single(logged, e => e.Name == "GameEnded" && (string)e.Parameters["winningFaction"] == "Blue");
		Assert.Equal(5, logged.Count(e => e.Name == "PlayerStats"));
		Assert.Equal(1, SaveData.Singleton.stats.gamesPlayed);
		var status = Gm.GetStatusData(d.OnScreen().First(t => t.name.StartsWith("StatusIcon")).GetComponent<Image>().sprite.name);
		Assert.Contains("popup: StatusReference", d.Do("tap StatusIcon"));
		Assert.Contains(status["Name"].AsString, Texts());
		Assert.Contains("refused", d.Do("next"));
		d.Do("hold Hold to restart 2");
		Assert.Equal("EditableStartScreen", d.ScreenName);
		Assert.Equal(Five.Select(n => "[" + n + "]"), Texts().Where(t => t.StartsWith("[") && t != "[]"));
		// The count was written to the save file: a new start reads it back.
		d = new Driver(1, dir);
		Assert.Equal(1, SaveData.Singleton.stats.gamesPlayed);
	}

	[Fact]
	public void Job13_DuringAGameTheReferencesShowTheCardsAndRolesInPlay()
	{
		BeginWhere(Five, "VoteStartScreen", HiddenDealt, null, "tap Roles", "tap Balanced");
		var hidden = Gm.playerOrder.FindIndex(p => p.GetLastEvent()["Hidden"].AsBool);
		var shown = Gm.playerOrder.FindIndex(p => !p.GetLastEvent()["Hidden"].AsBool);
		var card = Gm.playerOrder[shown].GetLastEvent();
		Assert.Contains("popup: EventReference", d.Do("tap " + (shown + 1) + ". " + card["Name"].AsString));
		Assert.Contains(card["Description"].AsString.Replace("$PLAYER$", "A player"), Texts());
		d.Do("tap " + (hidden + 1) + ". Secret Card");
		Assert.Contains("A player got a secret card. What it does stays hidden.", Texts());
		d.Do("tap Roles");
		var special = Players.Select(Gm.GetPlayerRoleData).Where(r => !r["Basic"].AsBool).ToList();
		Assert.NotEmpty(special);
		Assert.All(special, r => Assert.Contains(r["Name"].AsString, Texts()));
	}

	[Fact]
	public void Job15_InArabicTheScreensShapeAlignAndMoveTheirTextsAndSwapTextures()
	{
		var start = Begin(Five, 1, "tap Pause", "tap العربية", "show", "tap Pause", "tap EventsHandle", "show EventMenu", "tap EventsHandle");
		// The labels from the Strings files shape themselves: the start screen's, the pause menu's and the event menu's.
		foreach (var key in new[] { "Players", "Pause", "PresetTitle" })
			Assert.Contains("  " + ArabicSupport.ArabicFixer.Fix(Localizer.Singleton.GetString(key), true, false) + "\n", start);
		// The briefing reads its shaped text back to fill in the red count, and prints it shaped once, not twice.
		PlayTo("StartInfoScreen");
		Assert.Contains(RTL.Utils.UPersianUtils.RtlFix(Localizer.Singleton.GetString("StartInfoText").Replace("$NUMOFRED$", "2")), Texts());
		PlayTo("RoleGuardScreen");
		var pass = Gm.activeScreen.transform.Find("PassTo");
		Assert.Equal(ArabicSupport.ArabicFixer.Fix("مرروا الهاتف إلى", true, true), pass.GetComponent<Text>().text);
		Assert.Equal(TextAnchor.MiddleRight, pass.GetComponent<Text>().alignment);
		Assert.Equal(new Vector3(60, 400, 0), pass.localPosition);
		// The role screen, the card's description and the card speak Arabic, shaped (the players' names aside).
		PlayTo("RoleScreen");
		AllShapedArabic();
		PlayTo("EventDescriptionScreen");
		AllShapedArabic();
		var description = (RTL.Components.HybridRtlText)Gm.activeScreen.transform.Find("Description").GetComponent<Text>();
		Assert.Equal(TextAnchor.MiddleRight, description.alignment);
		Assert.True(RTL.Utils.UPersianUtils.IsRtl(description.BaseText));
		Assert.Equal(RTL.Utils.UPersianUtils.RtlFix(description.BaseText), description.text);
		Assert.Equal("Arabic", description.font.name);
		PlayTo(Gm.activePlayer.GetLastEvent().ID);
		Assert.All(Gm.activeScreen.GetComponentsInChildren<Text>(), t => Assert.EndsWith("Arabic", t.font.name));
		AllShapedArabic();
		PlayTo("EventWaitingScreen");
		Assert.Equal(ArabicSupport.ArabicFixer.Fix("البطاقة التالية.", true, true), Gm.activeScreen.transform.Find("Waiting").GetComponent<Text>().text);
		var scanner = Gm.activeScreen.transform.Find("Scanner");
		Assert.Equal("Scanner-Arabic", scanner.GetComponent<MeshRenderer>().material.mainTexture.name);
		Assert.Equal(ArabicSupport.ArabicFixer.Fix("SCANNER الماسح", true, true), scanner.Find("ScannerLabel").GetComponent<TextMesh>().text);
	}

	/// <summary>No text on screen holds a Latin word or an unshaped Arabic letter once the names are taken out (the
	/// plain alef with madda is what RtlFix puts back for the shaped alef with hamza).</summary>
	void AllShapedArabic()
	{
		Assert.All(Texts(), t => Assert.DoesNotMatch("[A-Za-z]{2}|[\u0621\u0623-\u064A]",
			System.Text.RegularExpressions.Regex.Replace(t, @"\(\w+\)|" + string.Join("|", Five), "", System.Text.RegularExpressions.RegexOptions.IgnoreCase)));
	}

	[Fact]
	public void Job18_TheDiscussionTimeLimitRunsOutAndTheVoteBegins()
	{
		Begin(Five);
		PlayTo("VoteStartScreen");
		d.Do("wait 59");
		Assert.InRange(Gm.GetScreenTimeRemaining(), 59, 61);
		Assert.Contains(Clock(), Texts());
		Assert.Equal("VoteStartScreen", d.ScreenName);
		Assert.Contains("screen: VoteGuardScreen", d.Do("wait 60"));
	}

	[Theory]
	[InlineData(5)]
	[InlineData(7)]
	public void AWholeGameFromTypedNamesToTheEndAndBackToTheSameNames(int players)
	{
		var names = Seven.Take(players).ToArray();
		Begin(names);
		PlayTo("EndScreen", VoteOutARed);
		PlayTo("EditableStartScreen");
		Assert.Equal(names.Select(n => "[" + n + "]"), Texts().Where(t => t.StartsWith("[") && t != "[]"));
	}
}
