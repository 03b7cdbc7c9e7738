// Job 6, the event cards: each card is forced (GameManager's forcedEventIds, set before dealing) to the players
// who come up first; the test plays to it through the host, reads its texts, makes its picks by taps, continues,
// and checks the effect on the game's state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so each test gets its own root folder, and Dispose
/// removes it afterwards; every seed that Deal tries writes to its own subfolder under that root.
/// </summary>
public class EventCardTests : IDisposable
{
	static readonly string[] Names = { "Anna", "Bert", "Carla", "Dario", "Elin" };
	/// <summary>
	/// The GUID makes the folder unique, so save data written by one test never reaches another.
	/// </summary>
	readonly string root = Path.Combine(Path.GetTempPath(), "cards-" + Guid.NewGuid().ToString("N"));
	/// <summary>
	/// Deal replaces this for each seed it tries, so after Deal returns it is the driver whose deal
	/// fitted.
	/// </summary>
	Driver d;

	static GameManager gm { get { return GameManager.Singleton; } }

	public void Dispose()
	{
		// The Exists check lets Dispose pass when nothing was written under root.
		if (Directory.Exists(root))
			Directory.Delete(root, true);
	}

	/// <summary>
	/// Tests compare against the localized strings of the current language rather than literal
	/// text, so a change to a Strings file does not break them.
	/// </summary>
	static string S(string key)
	{
		return Localizer.Singleton.GetString(key);
	}

	/// <summary>Deals five players with the cards forced in order (and roles, if given), then plays to the first card
	/// (or stopAt); seeds are tried from 1 until `fits` holds for the player there.</summary>
	Player Deal(string cards, Func<Player, bool> fits = null, string roles = null, string stopAt = null)
	{
		// Each seed deals different sides and a different order, so a test that needs, say, a Red
		// holder tries seeds until one fits; after 40 misses the test fails.
		for (int seed = 1; seed <= 40; seed++)
		{
			d = new Driver(seed, Path.Combine(root, seed.ToString()));
			foreach (var n in Names)
				Do("type " + n);
			// The forced cards must be set after the names are typed but before Reach presses next
			// and the game deals. Each card in the space-separated list goes, in order, to the
			// players as they come up, so "Swap Confirm" gives Swap to the first player and
			// Confirm to the second.
			Build.Set(gm, "forcedEventIds", cards.Split(' '));
			if (roles != null)
				Build.Set(gm, "forcedRoleIds", roles.Split(' '));
			// By default the test stops on the first card's own screen, whose name is the card ID.
			// stopAt halts earlier, for example on EventDescriptionScreen to read the public
			// description.
			var me = Reach(stopAt ?? cards.Split(' ')[0]);
			// fits is judged on the player at the stop screen; when it is null, the first seed is
			// taken.
			if (fits == null || fits(me))
				return me;
		}
		throw new Exception("no seed fits");
	}

	/// <summary>Continues (the finger button, or waiting) until the named screen is up; returns its player.</summary>
	Player Reach(string screen)
	{
		// A refused next (no finger button shown) passes Do, so the loop keeps pressing it; after
		// 60 tries the Assert fails and names the screen that was reached instead.
		for (int i = 0; i < 60 && d.ScreenName != screen; i++)
			Do("next");
		Assert.Equal(screen, d.ScreenName);
		// On a card's screen this is the card's holder.
		return gm.activePlayer;
	}

	/// <summary>The player who comes up after the active one.</summary>
	static Player NextUp()
	{
		// Reads the private playerQueue by reflection; index 0 is the next player up, so this
		// throws once the queue is empty.
		return ((List<Player>)Build.Get(gm, "playerQueue"))[0];
	}

	/// <summary>One typed line; the game must log no error on it.</summary>
	string Do(string line)
	{
		var output = d.Do(line);
		Assert.DoesNotContain("error:", output);
		// The output goes back to callers that look in it for "refused".
		return output;
	}

	void Tap(Player p)
	{
		// Taps by the shown name; any refusal, such as a name that is not on screen, fails the
		// test.
		Assert.DoesNotContain("refused", Do("tap " + p.playerName));
	}

	void Next()
	{
		// Checking that the screen changed catches a continue that the game ignored, such as one
		// made while a picker still lacks its picks, at this point rather than in later asserts.
		var screen = d.ScreenName;
		Do("next");
		Assert.NotEqual(screen, d.ScreenName);
	}

	/// <summary>Taps Defect's defect button, by its name: "tap Defect" finds the card itself, named alike.</summary>
	void Defect()
	{
		// The label is checked first so that tapping by object name still proves the right button
		// is shown.
		Assert.Equal(S("DefectButton-Defect"), d.OnScreen().First(t => t.name == "DefectButton").GetComponentInChildren<Text>().text);
		Assert.DoesNotContain("refused", Do("tap DefectButton"));
	}

	/// <summary>
	/// This gives null when the active screen has no picker.
	/// </summary>
	PlayerPicker Picker { get { return gm.activeScreen.GetComponentInChildren<PlayerPicker>(); } }

	Player Other(Player me, Func<Player, bool> which = null)
	{
		// This takes the first match in GetPlayers order and throws when no other player matches.
		return gm.GetPlayers().First(p => p != me && (which == null || which(p)));
	}

	[Theory]
	[InlineData("Brig")]
	[InlineData("EarlyVote")]
	[InlineData("Hunter")]
	[InlineData("NegativeVote")]
	[InlineData("Power")]
	public void PickCardActsOnThePickedPlayer(string id)
	{
		// With a single card, the first player to come up holds it.
		var me = Deal(id);
		Assert.Contains(S("EventInstructions-" + id), d.Texts());
		var others = gm.GetPlayers().Where(p => p != me).ToList();
		// Sorted on both sides because the picker's order need not match GetPlayers; the holder
		// must not be listed.
		Assert.Equal(others.Select(p => p.playerName).OrderBy(n => n), Picker.GetComponentsInChildren<Text>().Select(t => t.text).OrderBy(n => n));
		// Any other player would do; the third one is used.
		var x = others[2];
		Tap(x);
		Assert.Same(x, Picker.GetPickedPlayer());
		// Continuing applies the card, so every check below reads the state after the effect.
		Next();
		switch (id)
		{
			case "Brig":
				Assert.False(gm.PlayerCanVote(x));
				Assert.Contains("Brig", x.StatusEffects);
				break;
			case "EarlyVote":
				// The single ballot must run from the holder to the pick.
				var vote = Assert.Single(gm.Votes);
				Assert.Same(x, vote.forPlayer);
				Assert.Same(me, vote.fromPlayer);
				break;
			case "Hunter":
				Assert.Same(x, gm.hunterTarget);
				break;
			case "NegativeVote":
				// One shield, which absorbs one ballot against x.
				Assert.Equal(1, x.protectedVotes);
				break;
			case "Power":
				Assert.Equal(2, gm.GetPlayerVotingPower(x));
				Assert.Contains("Power", x.StatusEffects);
				break;
		}
	}

	[Fact]
	public void InjectionRecruitsThePickToTheActiveSide()
	{
		var me = Deal("Injection");
		// The pick must be on the other side, or an unchanged faction would prove nothing.
		var x = Other(me, p => p.playerFaction != me.playerFaction);
		Tap(x);
		Next();
		Assert.Equal(me.playerFaction, x.playerFaction);
		Assert.Contains("Injection", x.StatusEffects);
	}

	[Fact]
	public void AmbassadorLocksTheSideAgainstARecruiter()
	{
		// The Red Ambassador holder comes up first and a Blue player holds Injection next, so the
		// Blue player tries to recruit the Ambassador to Blue.
		var amb = Deal("Ambassador Injection", p => p.playerFaction == Faction.Red && NextUp().playerFaction == Faction.Blue);
		Assert.Contains("Ambassador", amb.StatusEffects);
		Assert.Contains(S("VirusInstructions-Ambassador").Replace("$PLAYER$", amb.playerName), d.Texts());
		Assert.Contains(S("WorksFor-Ambassador"), d.Texts());
		Reach("Injection");
		Tap(amb);
		Next();
		// The lock keeps the Ambassador Red, and no Injection status is added.
		Assert.Equal(Faction.Red, amb.playerFaction);
		Assert.DoesNotContain("Injection", amb.StatusEffects);
	}

	[Theory]
	[InlineData("Shield")]
	[InlineData("Vote")]
	public void ChooseVoteShieldShieldsOrVotesAgainstTheHolder(string choice)
	{
		var me = Deal("ChooseVoteShield");
		// Taps the option by its text: "Shield" or "Vote".
		Do("tap " + choice);
		Next();
		if (choice == "Shield")
		{
			Assert.Equal(1, me.protectedVotes);
			Assert.Empty(gm.Votes);
		}
		else
		{
			var vote = Assert.Single(gm.Votes);
			Assert.Same(me, vote.forPlayer);
			// A null fromPlayer marks a vote that comes from no player.
			Assert.Null(vote.fromPlayer);
			Assert.Equal(0, me.protectedVotes);
		}
	}

	[Fact]
	public void SwapTradesDifferingSidesAndConfirmTellsTheChange()
	{
		// Swap needs the next player on the other side; that player is both the pick and the
		// holder of Confirm.
		var me = Deal("Swap Confirm", p => NextUp().playerFaction != p.playerFaction);
		var x = NextUp();
		Faction mine = me.playerFaction, theirs = x.playerFaction;
		Tap(x);
		Next();
		Assert.Equal(theirs, me.playerFaction);
		Assert.Equal(mine, x.playerFaction);
		Assert.Contains("Swap", me.StatusEffects);
		Assert.Contains("SwapTarget", x.StatusEffects);
		// Confirm comes up for the swap target, who is told of the change.
		Assert.Same(x, Reach("Confirm"));
		Assert.Contains(S("InstructionsNew-Confirm"), d.Texts());
	}

	[Fact]
	public void RedDefectorJoinsBlueButLosesToARedVote()
	{
		// Both the holder and the next player are Red; the next player holds EarlyVote and casts
		// it for the defector.
		var me = Deal("Defect EarlyVote", p => p.playerFaction == Faction.Red && NextUp().playerFaction == Faction.Red);
		Assert.Contains(S("InstructionsRED-Defect"), d.Texts());
		Defect();
		Next();
		Assert.Equal(Faction.Blue, me.playerFaction);
		Assert.Contains("RedDefector", me.StatusEffects);
		var voter = Reach("EarlyVote");
		Tap(me);
		Next();
		// A Red voted out gives Blue the win, but the defector still loses, because a Red cast an
		// early vote against them.
		gm.voteKilledPlayer = voter;
		Assert.True(Other(me, p => p.playerFaction == Faction.Blue).HasWon());
		Assert.False(me.HasWon());
	}

	[Fact]
	public void LoyalPlayersKeepTheirSide()
	{
		// Every role dealt is Loyal, so both the Flip holder and the Defect holder are Loyal,
		// whichever side each gets.
		var me = Deal("Flip Defect", roles: "LoyalBlue LoyalBlue LoyalBlue LoyalRed LoyalRed");
		var side = me.playerFaction;
		Assert.Contains("Loyal", me.StatusEffects);
		Assert.Contains(S("LoyalMessage-Flip"), d.Texts());
		Assert.Equal(side, me.playerFaction);
		// The list is exactly Loyal: Flip added no Infected or Cured status.
		Assert.Equal(new[] { "Loyal" }, me.StatusEffects);
		var next = Reach("Defect");
		side = next.playerFaction;
		Assert.Contains(S("InstructionsLoyalist-Defect"), d.Texts());
		Defect();
		Next();
		Assert.Equal(side, next.playerFaction);
		// Defect added no defector status either.
		Assert.Equal(new[] { "Loyal" }, next.StatusEffects);
	}

	[Fact]
	public void FlipTurnsTheHolderBehindAMaskedDescription()
	{
		// Flip is hidden, so the public description masks its name and text.
		var me = Deal("Flip", stopAt: "EventDescriptionScreen");
		var texts = d.Texts();
		Assert.Contains(S("HiddenEventTitle"), texts);
		Assert.Contains(S("HiddenEventDescription").Replace("$PLAYER$", me.playerName), texts);
		Assert.DoesNotContain(S("EventName-Flip"), texts);
		Assert.DoesNotContain(S("EventDescription-Flip").Replace("$PLAYER$", me.playerName), texts);
		var side = me.playerFaction;
		// Reaching the card's screen flips the side; no tap is needed.
		Reach("Flip");
		Assert.NotEqual(side, me.playerFaction);
		bool red = me.playerFaction == Faction.Red;
		Assert.Contains(red ? "Infected" : "Cured", me.StatusEffects);
		Assert.Contains(S(red ? "RedMessage-Flip" : "BlueMessage-Flip"), d.Texts());
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void DetectorChecksTheSecondPickWhenItIsRed(bool secondRed)
	{
		var me = Deal("Detector");
		// first is Blue by CheckFaction, and second is Red only when secondRed is set.
		var first = Other(me, p => p.CheckFaction() == Faction.Blue);
		var second = Other(me, p => p != first && (p.CheckFaction() == Faction.Red) == secondRed);
		var rest = gm.GetPlayers().Where(p => p != me && p != first && p != second).ToList();
		// The picker starts with two picks; picking the other two first clears them.
		for (int i = 0; i < 3 && Picker.GetPickedPlayers().Intersect(new[] { first, second }).Any(); i++)
			rest.ForEach(Tap);
		// Picks are read back in tap order, so first is tapped before second.
		Tap(first);
		Tap(second);
		Assert.Equal(new[] { first, second }, Picker.GetPickedPlayers());
		Next();
		Assert.Equal("DetectorResult", d.ScreenName);
		// first is Blue, so the result names second when second is Red and first when it is not.
		Assert.Same(secondRed ? second : first, gm.targetPlayer);
		Assert.Contains(S(secondRed ? "ResultsKGB-Detector" : "ResultsMI6-Detector"), d.Texts());
		Next();
		// A waiting screen follows because other players still have their turns.
		Assert.Equal("EventWaitingScreen", d.ScreenName);
	}

	[Theory]
	[InlineData("Grudge")]
	[InlineData("Infatuation")]
	public void GrudgeAndInfatuationTieTheWinToARandomTarget(string id)
	{
		var me = Deal(id);
		var t = gm.targetPlayer;
		Assert.NotSame(me, t);
		Assert.Same(t, me.GetStatusTarget(id));
		Assert.Contains(id, me.StatusEffects);
		Assert.Contains(id + "Target", t.StatusEffects);
		Assert.Contains(S("TargetText-" + id).Replace("$TARGET$", t.playerName), d.Texts());
		Assert.Contains(t.playerName.ToUpper(), d.Texts());
		Next();
		// The first case votes out the target and the second votes out someone else.
		foreach (var out_ in new[] { t, Other(me, p => p != t) })
		{
			gm.voteKilledPlayer = out_;
			// Grudge wins only when its target is voted out; for example, voting out t gives true
			// and voting out the other player gives false. Infatuation wins exactly when its
			// target wins.
			Assert.Equal(id == "Grudge" ? out_ == t : t.HasWon(), me.HasWon());
		}
	}

	[Fact]
	public void StrainWinsOnlyWhenVotedOut()
	{
		var me = Deal("Strain");
		Assert.Contains(S("EventInstructions-Strain"), d.Texts());
		Assert.Contains("Strain", me.StatusEffects);
		// Voting out anyone else leaves Strain without a win.
		gm.voteKilledPlayer = Other(me);
		Assert.False(me.HasWon());
		gm.voteKilledPlayer = me;
		Assert.True(me.HasWon());
	}

	[Theory]
	[InlineData("OneRandom")]
	[InlineData("HiddenOneRandom")]
	public void GlimpseNamesARandomOtherPlayer(string id)
	{
		var me = Deal(id);
		var t = gm.targetPlayer;
		Assert.NotNull(t);
		Assert.NotSame(me, t);
		Assert.Contains(S("EventInstructions-" + id).Replace("$TARGET$", t.playerName), d.Texts());
		Assert.Contains(t.playerName.ToUpper(), d.Texts());
	}

	[Theory]
	[InlineData("OneOfTwo")]
	[InlineData("TwoFriends")]
	public void PairCardsNameTwoOtherPlayers(string id)
	{
		var me = Deal(id);
		Player a = gm.targetPlayer, b = gm.targetPlayer2;
		Assert.DoesNotContain(me, new[] { a, b });
		Assert.NotSame(a, b);
		// OneOfTwo names one player from each side as CheckFaction reads them, while TwoFriends
		// names two players who were dealt the same side.
		if (id == "OneOfTwo")
			Assert.NotEqual(a.CheckFaction(), b.CheckFaction());
		else
			Assert.Equal(a.CheckInitialFaction(), b.CheckInitialFaction());
		var texts = d.Texts();
		Assert.Contains(a.playerName + " / " + b.playerName, texts);
		Assert.Contains(S("Target" + id), texts);
		Assert.Contains(S("EventInstructions-" + id).Replace("$TARGET$", a.playerName).Replace("$TARGET2$", b.playerName), texts);
	}

	[Fact]
	public void OneOfTwoSaysSoWhenEveryoneAppearsOnOneSide()
	{
		// Both Reds come up first and turn Blue.
		Deal("Flip Defect OneOfTwo", p => p.playerInitialFaction == Faction.Red && NextUp().playerFaction == Faction.Red);
		// Flip turned the first Red Blue when its screen came up; the Defect button now takes the
		// second Red to Blue.
		Reach("Defect");
		Defect();
		Reach("OneOfTwo");
		// With no Red left to name, the card shows its all-same-side texts instead of a pair.
		Assert.All(gm.GetPlayers(), p => Assert.Equal(Faction.Blue, p.CheckFaction()));
		var texts = d.Texts();
		Assert.Contains(S("AllSameTeam-OneOfTwo"), texts);
		Assert.Contains(S("AllSameTeamTarget-OneOfTwo"), texts);
		Assert.DoesNotContain(S("TargetOneOfTwo"), texts);
	}

	[Fact]
	public void InfoForTwoShowsWhetherBothAppearOnOneSide()
	{
		var me = Deal("InfoForTwo");
		// The last other player in GetPlayers order is the pick.
		var x = gm.GetPlayers().Last(p => p != me);
		Tap(x);
		Next();
		Assert.Equal("InfoForTwoResults", d.ScreenName);
		// The texts depend on whether CheckFaction gives the pick and the holder the same side.
		bool same = x.CheckFaction() == me.CheckFaction();
		var texts = d.Texts();
		Assert.Contains(S("ExtraInstructions-InfoForTwo").Replace("$TARGET$", x.playerName), texts);
		Assert.Contains(x.playerName.ToUpper(), texts);
		Assert.Contains(S(same ? "both-InfoForTwo" : "oneRed-InfoForTwo"), texts);
		Assert.Contains(S(same ? "work-InfoForTwo" : "works-InfoForTwo"), texts);
	}

	[Fact]
	public void UndercoverJoinsARedPick()
	{
		// The holder must start Blue so that joining Red shows as a change.
		var me = Deal("Undercover", p => p.playerFaction == Faction.Blue);
		var x = Other(me, p => p.playerFaction == Faction.Red);
		Tap(x);
		Next();
		Assert.Equal(Faction.Red, me.playerFaction);
		Assert.Contains("Undercover", me.StatusEffects);
		Assert.Equal("UndercoverResultScreen", d.ScreenName);
		Assert.Contains(S("ResultsKGB-Undercover").Replace("$TARGET$", x.playerName), d.Texts());
	}
}
