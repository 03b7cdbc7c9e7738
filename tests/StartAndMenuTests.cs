// The start of the game and its menus, played through the host as a user would (jobs 1, 2, 11, 12, 14, 16-20),
// and the rules they rest on.
using System;
using System.IO;
using System.Linq;
using ArabicSupport;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// xUnit builds a new instance of this class for each test and calls Dispose after it, so every
/// test gets its own data folder and starts from an empty save.
/// </summary>
public class StartAndMenuTests : IDisposable
{
	/// <summary>
	/// The Guid in "N" format gives 32 hex digits and no dashes. That makes the folder unique per
	/// test, so saved stats, names and purchase caches never carry from one test into another.
	/// </summary>
	readonly string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));

	public void Dispose()
	{
		// The purchasing state is reached through a static call, so it outlives this instance.
		// Resetting it here keeps an approval set by ApproveNextPurchaseForTest in one test from
		// deciding a buy in the next.
		UnityPurchasing.ResetForTest();
		// DirectoryNotFoundException derives from IOException, so a test that never wrote to the
		// folder still disposes without failing.
		try { Directory.Delete(dir, true); } catch (IOException) { }
	}

	/// <summary>
	/// Calling this again with the same folder reads the save left by the previous Driver, which
	/// acts as a restart. Passing another path starts a separate install with its own save.
	/// </summary>
	Driver Start(string data = null)
	{
		return new Driver(1, data ?? dir);
	}

	/// <summary>
	/// Looks the key up in the language active at the moment of the call. After a test switches to
	/// Arabic, expectations built with S are Arabic too.
	/// </summary>
	static string S(string key)
	{
		return Localizer.Singleton.GetString(key);
	}

	/// <summary>
	/// Fails the test as soon as the driver refuses to type a name. A name that is accepted but
	/// invalid, such as a duplicate, still passes here and shows up only as error text on screen.
	/// </summary>
	static void Names(Driver d, params string[] names)
	{
		foreach (var n in names)
			Assert.DoesNotContain("refused", d.Do("type " + n));
	}

	/// <summary>
	/// Read on every use rather than cached, so after a later Start() it returns whatever
	/// GameManager.Singleton holds then.
	/// </summary>
	static GameManager GM { get { return GameManager.Singleton; } }

	[Fact]
	public void Job01_StartShowsLoadingThenStartScreenWithOverview()
	{
		var d = Start();
		Assert.StartsWith("scene: LoadingScene\n+ Loading.", d.Output);
		Assert.Contains("screen: EditableStartScreen", d.Output);
		Assert.Contains("popup: OverviewPopup", d.Output);
		// Name fields print as bracketed text. A fresh start shows exactly one field, and it is
		// empty.
		Assert.Equal(new[] { "[]" }, d.Texts().Where(t => t.StartsWith("[")));
		Assert.Contains(S("MinPlayersErrorMessage"), d.Texts());
		// The count is 1 because the test's data folder starts empty.
		Assert.Equal(1, SaveData.Singleton.stats.timesLaunched);
		Assert.DoesNotContain("error:", d.Output);
	}

	[Fact]
	public void Job02_EnterPlayersUpToTheFreeCap()
	{
		var d = Start();
		Names(d, "Anna", "Bert", "Carla", "Dan");
		Assert.DoesNotContain(S("Continue"), d.Texts());
		// Four names are not enough to continue; the fifth reaches the minimum and brings up the
		// Continue button.
		Assert.Contains("+ " + S("Continue"), d.Do("type Eve"));
		Assert.Contains("[]", d.Texts());
		Names(d, "Finn", "Gus");
		Assert.Contains(S("PlayerLimitBanner"), d.Texts());
		// The seven names from Anna to Gus fill the free cap, so no empty field is left for an
		// eighth.
		Assert.Contains("refused: no empty name field", d.Do("type Hal"));
		// Field numbers count from 1, so this clears Anna. The later names shift up and an empty
		// field returns.
		d.Do("tap clear 1");
		var rows = d.Texts().Where(t => t.StartsWith("[")).ToList();
		Assert.Equal(new[] { "[Bert]", "[Carla]", "[Dan]", "[Eve]", "[Finn]", "[Gus]", "[]" }, rows);
		Assert.DoesNotContain(S("PlayerLimitBanner"), d.Texts());
		Assert.Contains("screen: ConfirmationScreen", d.Do("next"));
		Assert.Equal(new[] { "Bert", "Carla", "Dan", "Eve", "Finn", "Gus" }, GM.GetPlayers().Select(p => p.playerName));
	}

	[Fact]
	public void NamesMustBeUniqueAtLeastFiveAndNoMoreThanTheEnabledEvents()
	{
		var d = Start();
		// The lowercase "anna" is treated as a duplicate of "Anna", so name comparison ignores
		// case.
		Names(d, "Anna", "Bert", "Carla", "Dan", "anna");
		Assert.Contains(S("DuplicateNameErrorMessage"), d.Texts());
		Assert.Contains("refused: the finger button is not on screen", d.Do("next"));
		// Clearing field 5 removes "anna", which leaves four names and brings back the
		// minimum-players error.
		d.Do("tap clear 5");
		Assert.Contains(S("MinPlayersErrorMessage"), d.Texts());
		Names(d, "Eve");
		// Bans every event after the first four, so at most four stay enabled for five players.
		foreach (var e in GM.EventData.Skip(4))
			e["Banned"].AsBool = true;
		// The bans are set on the data directly, not through the menu, so the test waits before
		// expecting the screen to show the events error.
		d.Do("wait 0.1");
		Assert.Contains(S("NotEnoughEventsErrorMessage"), d.Texts());
		Assert.Contains("refused", d.Do("next"));
		Assert.Equal("EditableStartScreen", d.ScreenName);
	}

	[Fact]
	public void Job11_EventMenuSelectsEventsAndAppliesPresets()
	{
		var d = Start();
		// Tapping Overview closes the overview popup, which would otherwise sit over the menus
		// this test taps.
		d.Do("tap " + S("Overview"));
		var open = d.Do("tap Events");
		Assert.Contains("popup: EventMenu", open);
		Assert.Contains("+ " + S("EventName-Ambassador") + " (faded)", open);
		// The trailing newline makes sure no " (faded)" follows, so Confirm starts enabled.
		Assert.Contains("+ " + S("EventName-Confirm") + "\n", open);
		Assert.Contains(S("BuyTabDescription"), d.Texts());
		Assert.Contains("+ " + TextUtils.ReplacePlaceholders(S("EventDescription-Brig"), true), d.Do("tap Brig"));
		Assert.Contains("no \"Ban\"", d.Do("show Ban"));
		// Applying the Starter preset fades Confirm and keeps Brig enabled.
		Assert.Contains("+ " + S("EventName-Confirm") + " (faded)", d.Do("tap " + S("EventSetName-Starter")));
		Assert.False(GM.IsEventEnabled("Confirm"));
		Assert.True(GM.IsEventEnabled("Brig"));
		d.Do("tap " + S("EventSetName-All"));
		Assert.True(GM.IsEventEnabled("Confirm"));
		// The All preset enables Confirm but leaves Swap off; a bought pack is what enables Swap
		// in a later test.
		Assert.False(GM.IsEventEnabled("Swap"));
		// Tapping Events a second time closes the menu.
		Assert.Contains("popup closed: EventMenu", d.Do("tap Events"));
	}

	[Fact]
	public void Job12_RolesMenuSwitchesModeAndShowsRoles()
	{
		var d = Start();
		d.Do("tap " + S("Overview"));
		Assert.Contains("+ " + S("RoleSelectionOff"), d.Do("tap Roles"));
		Assert.Contains("+ " + S("RoleSelectionCustom"), d.Do("tap Custom"));
		Assert.Equal(RoleSelection.Custom, GM.roleSelection);
		Assert.Contains("+ " + S("RoleSpecial-LyingRed"), d.Do("tap " + S("RoleName-LyingRed")));
		// A free game offers no role ban button.
		Assert.Contains("no \"BanRole\"", d.Do("show BanRole"));
		d.Do("tap Balanced");
		Assert.Equal(RoleSelection.Balanced, GM.roleSelection);
	}

	[Fact]
	public void AFreeBalancedGameDealsOnlyRolesTheRolesMenuShowsOwned()
	{
		var d = Start();
		d.Do("tap " + S("Overview"));
		d.Do("tap Roles");
		d.Do("tap Balanced");
		// Captures the menu text while it is open, to compare later against the roles actually
		// dealt.
		var menu = d.Do("show RolesMenu");
		d.Do("tap Roles");
		Names(d, "Anna", "Bert", "Carla", "Dan", "Eve", "Finn", "Gus");
		d.Do("next");
		// With Balanced selected, every special role dealt to the seven players must appear in the
		// captured menu as an indented line. NotEmpty keeps that check from passing with nothing
		// to check.
		d.Do("next");
		var special = GM.GetPlayers().Select(GM.GetPlayerRoleData).Where(r => !r["Basic"].AsBool).ToList();
		Assert.NotEmpty(special);
		Assert.All(special, r => Assert.Contains("  " + r["Name"].AsString + "\n", menu));
	}

	[Fact]
	public void RoleModeOffDealsBasicRolesAndHidesTheRolesReference()
	{
		var d = Start();
		d.Do("tap Roles");
		d.Do("tap Off");
		d.Do("tap Roles");
		Names(d, "Anna", "Bert", "Carla", "Dan", "Eve");
		d.Do("next");
		// After the first next, every dealt role is basic.
		Assert.All(GM.GetPlayers(), p => Assert.True(GM.GetPlayerRoleData(p)["Basic"].AsBool));
		d.Do("next");
		Assert.Equal("StartInfoScreen", d.ScreenName);
		Assert.DoesNotContain(d.OnScreen(), t => t.name == "RolesReferenceHandle");
		Assert.Contains(d.OnScreen(), t => t.name == "EventReferenceHandle");
	}

	[Fact]
	public void Job14_LanguageSwitchesTextsFontsAndIsSaved()
	{
		var d = Start();
		d.Do("tap Pause");
		// Button 2 maps to language index 1, so buttons count from 1 and the index from 0.
		var arabic = d.Do("tap LanguageButton 2");
		Assert.Equal(1, Localizer.Singleton.CurrentLanguageIndex);
		Assert.Contains("+ " + ArabicFixer.Fix(S("Players"), true, false), arabic);
		Assert.NotEqual("Players", S("Players"));
		// The Title label is kept so the test can check that the same object switches back to
		// English text and font.
		var label = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().First(t => t.name == "Title");
		Assert.Equal("Arabic", label.font.name);
		AllFontsAre("Arabic");
		// Each language button knows its own language: only the chosen one is drawn selected.
		Assert.Equal(new[] { "Unselected", "Selected" }, UnityEngine.Object.FindObjectsOfType<LanguageButton>()
			.Select(b => b.GetComponent<UnityEngine.UI.Image>().material.name));
		// The choice is written to the saved config straight away.
		Assert.Equal(1, SaveData.Singleton.config.languageSetting);
		d.Do("tap LanguageButton 1");
		Assert.Equal("Players", label.text);
		Assert.Equal("English", label.font.name);
		AllFontsAre("English");
	}

	/// <summary>Every text of the scene, labels by key and texts the code fills alike, uses the language's font.</summary>
	static void AllFontsAre(string language)
	{
		// EndsWith accepts any font whose name ends in the language name.
		Assert.All(UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => Assert.EndsWith(language, t.font.name));
		Assert.All(UnityEngine.Object.FindObjectsOfType<TMPro.TextMeshProUGUI>(), t => Assert.EndsWith(language, t.font.name));
	}

	[Fact]
	public void ArabicTurnsOnRightToLeftShaping()
	{
		var d = Start();
		Assert.True(GameManagerRTL.instance.isEnglish);
		d.Do("tap Pause");
		d.Do("tap LanguageButton 2");
		Assert.False(GameManagerRTL.instance.isEnglish);
		string shaped = ArabicFixer.Fix("اللغة", true, true);
		// Shaping changes the characters of the text, so a shaped result that differs from its
		// input shows the fixer ran. The page must show that shaped form.
		Assert.NotEqual("اللغة", shaped);
		Assert.Contains(shaped, d.Texts());
		// Started in Arabic: the player tag takes its Arabic position, the event menu's description aligns right.
		Start();
		Assert.False(GameManagerRTL.instance.isEnglish);
		Assert.Equal(new Vector3(-300, 0, 0), GM.playerTag.transform.localPosition);
		var description = GM.eventTab.transform.Find("EventMenu/SelectedEventDescription").GetComponent<UnityEngine.UI.Text>();
		Assert.Equal(TextAnchor.UpperRight, description.alignment);
	}

	/// <summary>
	/// Seven names bring up the limit banner, and tapping it opens the buy popup. Callers close the
	/// overview first.
	/// </summary>
	void OpenBuyPopup(Driver d)
	{
		Names(d, "Anna", "Bert", "Carla", "Dan", "Eve", "Finn", "Gus");
		Assert.Contains("popup: BuyPopup", d.Do("tap LimitBanner"));
	}

	[Fact]
	public void Job16_TheStoreDeclinesTheBuyAndPlayGoesOn()
	{
		var d = Start();
		d.Do("tap " + S("Overview"));
		OpenBuyPopup(d);
		// No approval is queued, so the store declines the buy. The error popup shows, the input
		// blocker is cleared and no pack is recorded.
		var buy = d.Do("tap Buy");
		Assert.Contains("popup: ErrorPopup", buy);
		Assert.False(GM.inputBlocker.activeSelf);
		Assert.False(GM.HasBoughtPack("Pack01"));
		// Taps the second Close button on screen, which closes the error popup.
		Assert.Contains("popup closed: ErrorPopup", d.Do("tap Close 2"));
		// Restore is offered on iPhone and in the Windows editor only; this desktop player hides it, so the test calls it.
		Assert.Contains("no \"Restore\"", d.Do("show Restore"));
		UnityEngine.Object.FindObjectOfType<BuyPackPopup>().RestorePurchases();
		// The test waits so the restore result has time to arrive and open its popup.
		Assert.Contains("popup: NothingRestoredPopup", d.Do("wait 0.1"));
		Assert.False(GM.inputBlocker.activeSelf);
		Assert.Empty(SaveData.Singleton.productCache.cachedProducts);
	}

	[Fact]
	public void ABoughtPackUnlocksWhatItsPopupNamesAndIsCached()
	{
		var d = Start();
		d.Do("tap " + S("Overview"));
		OpenBuyPopup(d);
		// The popup names what the pack gives: its event cards, the player cap, and role bans in Custom mode.
		Assert.Contains(S("BuyTabDescription"), d.Texts());
		// The description names the size of Pack01's event set and the bought player cap.
		Assert.Contains(GM.eventSets["Pack01"].Count + " more event cards, games of up to " + Globals.MAX_PLAYERS + " players", S("BuyTabDescription"));
		UnityPurchasing.ApproveNextPurchaseForTest();
		var bought = d.Do("tap Buy");
		Assert.Contains("popup: PostBuyPopup", bought);
		Assert.Contains("+ " + S("PostBuyText"), bought);
		Assert.True(GM.HasBoughtPack("Pack01"));
		Assert.Contains(SaveData.Singleton.productCache.cachedProducts, p => p.ID == "Pack01");
		Names(d, "Hal", "Ivy");
		// The seven names plus Hal and Ivy reach the bought cap, so Jo is refused.
		Assert.Contains("refused", d.Do("type Jo"));
		Assert.DoesNotContain(S("PlayerLimitBanner"), d.Texts());
		d.Do("tap Close");
		// The first tap closes the after-purchase popup and the second closes the buy popup.
		d.Do("tap Close");
		d.Do("tap Events");
		d.Do("tap " + S("EventName-Swap"));
		Assert.Contains(S("EventEnable"), d.Texts());
		// Once the pack is bought, the Ban button toggles a pack event on, and its label flips to
		// the disable text.
		Assert.Contains("+ " + S("EventDisable"), d.Do("tap Ban"));
		Assert.True(GM.IsEventEnabled("Swap"));
		d.Do("tap Events");
		d.Do("tap Roles");
		d.Do("tap Custom");
		d.Do("tap " + S("RoleName-LyingBlue"));
		d.Do("tap BanRole");
		Assert.False(GM.IsRoleEnabled("LyingBlue"));
		// The purchase survives the restart through the saved cache.
		d = Start();
		Assert.True(GM.HasBoughtPack("Pack01"));
	}

	[Fact]
	public void ACopiedPurchaseCacheIsDropped()
	{
		Start();
		GM.AddBoughtPack("Pack01");
		SaveData.Singleton.productCache.AddProduct("Pack01");
		SaveData.Singleton.SaveProductCache();
		var other = Path.Combine(dir, "other");
		// Starting once in the other folder makes it exist with its own save before the cache file
		// is copied in.
		Start(other);
		File.Copy(Path.Combine(dir, "cache.dat"), Path.Combine(other, "cache.dat"), true);
		// The cache copied from another folder is dropped on load, while the original folder still
		// keeps its purchase.
		Start(other);
		Assert.False(GM.HasBoughtPack("Pack01"));
		Assert.Empty(SaveData.Singleton.productCache.cachedProducts);
		Start();
		Assert.True(GM.HasBoughtPack("Pack01"));
	}

	[Fact]
	public void Job17_OverviewThenLoopReviewAndLinks()
	{
		var d = Start();
		Assert.Contains("popup closed: OverviewPopup", d.Do("tap " + S("Overview")));
		Assert.True(SaveData.Singleton.stats.overviewSeen);
		// On the second launch, with the overview already seen, the loop popup opens instead.
		d = Start();
		Assert.Contains("popup: LoopPopup", d.Output);
		Assert.Contains("url: https://www.game.example/loop", d.Do("tap www.game.example/loop"));
		Assert.Contains("url: https://www.game-studio.example/feedback", d.Do("tap " + S("Feedback")));
		Assert.Contains("url: https://www.game.example\n", d.Do("tap www.game.example"));
		Assert.True(SaveData.Singleton.stats.loopShown);
		Assert.Contains("popup closed: LoopPopup", d.Do("tap Close"));
		// After a finished game, the fourth: the review popup.
		SaveData.Singleton.stats.gamesPlayed = 2;
		// The completed-game flag, together with reopening the initial screen, stands for
		// returning from a finished game.
		GM.completedGameRestartFlag = true;
		GM.OpenScreen(GM.initialScreen);
		Assert.Contains("popup: ReviewPopup", d.Do("wait 0.1"));
		Assert.Contains("popup closed: ReviewPopup", d.Do("tap Dismiss"));
		Assert.True(SaveData.Singleton.stats.reviewDismissed);
		// The review dismissed, a finished game brings the buy or the loop popup instead.
		GM.completedGameRestartFlag = true;
		GM.OpenScreen(GM.initialScreen);
		// Either popup is accepted here.
		Assert.Matches("popup: (BuyPopup|LoopPopup)", d.Do("wait 0.1"));
		Start();
		Assert.True(SaveData.Singleton.stats.reviewDismissed);
	}

	[Fact]
	public void Job18_PauseFreezesTimersAndSoundToggles()
	{
		var d = Start();
		bool fired = false;
		// The timer is set to fire after one second of scaled time.
		TimerManager.Singleton.AddTimer(1, () => fired = true);
		Assert.Contains("+ " + S("Pause"), d.Do("tap Pause"));
		Assert.Equal(0, Time.timeScale);
		// With timeScale at 0, two seconds of waiting pass without the timer firing.
		d.Do("wait 2");
		Assert.False(fired);
		// The label names what the next tap will do, so muting shows the SoundOn text.
		Assert.Contains("+ " + S("SoundOn"), d.Do("tap Sound"));
		Assert.Equal(0, AudioListener.volume);
		Assert.Contains("+ " + S("SoundOff"), d.Do("tap Sound"));
		Assert.Equal(1, AudioListener.volume);
		d.Do("tap Pause");
		Assert.Equal(1, Time.timeScale);
		d.Do("wait 1");
		// Once play resumes, one more second fires the timer.
		Assert.True(fired);
	}

	[Fact]
	public void Job19_SavedDataSurvivesARestart()
	{
		var d = Start();
		d.Do("tap " + S("Overview"));
		d.Do("tap Roles");
		d.Do("tap Custom");
		d.Do("tap Roles");
		d.Do("tap Events");
		d.Do("tap " + S("EventSetName-Starter"));
		d.Do("tap Events");
		Names(d, "Anna", "Bert", "Carla", "Dan", "Eve");
		// Moving past the name screen counts as a started game, which gamesStarted checks after
		// the restart.
		d.Do("next");
		d.Do("tap Pause");
		d.Do("tap LanguageButton 2");
		d = Start();
		// The five names are restored in order, followed by one empty field.
		Assert.Equal(new[] { "[Anna]", "[Bert]", "[Carla]", "[Dan]", "[Eve]", "[]" }, d.Texts().Where(t => t.StartsWith("[")));
		Assert.Equal(RoleSelection.Custom, GM.roleSelection);
		Assert.False(GM.IsEventEnabled("Confirm"));
		Assert.True(GM.IsEventEnabled("Brig"));
		Assert.Equal(1, Localizer.Singleton.CurrentLanguageIndex);
		Assert.Equal(2, SaveData.Singleton.stats.timesLaunched);
		Assert.Equal(1, SaveData.Singleton.stats.gamesStarted);
	}

	[Fact]
	public void Job20_DebugPanelTogglesListsAndScreenshots()
	{
		var d = Start();
		Assert.Contains("+ Fast mode: off", d.Do("button DebugMenu"));
		Assert.Contains("+ Fast mode: on", d.Do("tap Fast mode: off"));
		Assert.True(GM.fastMode);
		d.Do("tap Timers: on");
		Assert.False(GM.timerEnabled);
		// The debug panel adds seven test players.
		d.Do("tap Add test players");
		Assert.Equal(7, GM.GetPlayers().Length);
		Assert.Contains("+ Gustav", d.Do("tap Player list"));
		string cwd = Directory.GetCurrentDirectory();
		// The screenshot path is relative to the working directory. It is pointed at the test
		// folder and restored in finally, so later tests are not affected even if the key press
		// throws.
		Directory.SetCurrentDirectory(dir);
		try { d.Do("key S"); }
		finally { Directory.SetCurrentDirectory(cwd); }
		Assert.Single(Directory.GetFiles(Path.Combine(dir, "Screenshots"), "*.png"));
		// Pressing the debug button again hides the panel.
		Assert.DoesNotContain("Fast mode", string.Join("\n", d.Do("button DebugMenu"), d.Texts()));
		// In fast mode, the release after a full hold does not continue a second time.
		Names(d, "Anna", "Bert", "Carla", "Dario", "Eve");
		d.Do("next");
		// A single next lands on the confirmation screen and stays there, which shows the step
		// advanced only once.
		Assert.Equal("ConfirmationScreen", d.ScreenName);
	}
}
