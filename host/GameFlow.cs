// The screens of a game after the start, as prefabs a scene would hold, wired as GAPS-scene.md §2 proposes:
// role reveal (RoleGuard/Role loop), event round (EventStart, Guard, EventDescription, Events/<ID>, EventWaiting loop),
// vote (VoteStart, VoteGuard/Vote loop), VoteResults, PlayerResult, End, and back to the start screen.
using UnityEngine;
using UnityEngine.UI;
using RTL.Components;
using B = Build;

/// <summary>
/// Every screen is built as an inactive prefab under Build.prefabs, so the field values passed to
/// Build.Add are in place before any component wakes. Field names are plain strings matched by
/// reflection, and a name with no matching field throws MissingFieldException while the scene is
/// being built.
/// </summary>
public static class GameFlow
{
	/// <summary>
	/// Set at the start of Build and read by the helpers below, so calling any helper before Build
	/// would pass null fonts.
	/// </summary>
	static Font body, header;

	/// <summary>Builds the screens under Build.prefabs, sets the GameManager's screen fields, builds the event cards and
	/// returns the RoleGuardScreen (the screen after StartInfoScreen).</summary>
	public static GameObject Build(GameManager gm, GameObject startScreen)
	{
		body = Scenes.bodyFonts[0];
		header = Scenes.headerFonts[0];
		// The chain is built from its end, because each screen takes the screen after it as a
		// field value. End needs the start screen, PlayerResult needs End, and VoteResults needs
		// PlayerResult.
		var result = PlayerResult(End(startScreen));
		gm.playerResultsScreen = result;
		// The vote guard is made before the vote screen because VoteScreen's nextScreen is this
		// guard. The guard's own nextScreen can only be set once Vote exists, which closes the
		// Guard→Vote→Guard loop; VoteResults is the loop's exit.
		var voteGuard = Guard<VoteGuardScreen>("VoteGuardScreen", "Time to vote in secret.", "حان وقت التصويت السري.");
		voteGuard.GetComponent<Screen>().nextScreen = Vote(voteGuard, VoteResults(result));
		// Assigned to gm here because EventWaiting, on the next lines, reads gm.voteStartScreen as
		// its way out of the event round.
		gm.voteStartScreen = VoteStart(voteGuard);
		var description = EventDescription();
		// A single EventDescription prefab serves every player's card: EventWaiting's nextScreen
		// points back to it, so the round loops description → card → waiting → description until
		// the vote.
		gm.eventWaitingScreen = EventWaiting(description, gm.voteStartScreen);
		// The order here is EventStart, then the GuardScreen, then the shared description.
		gm.eventStartScreen = EventStart(GuardBeforeEvents(description));
		// The same pattern as the vote loop: RoleScreen is built after its guard and is handed
		// both the guard, to loop back to, and the event start, to leave by.
		var roleGuard = Guard<RoleGuardScreen>("RoleGuardScreen", "Only this player may look at the next screen.", "وحده هذا اللاعب يرى الشاشة التالية.");
		roleGuard.GetComponent<Screen>().nextScreen = Role(roleGuard, gm.eventStartScreen);
		// Must come after gm.eventWaitingScreen is set above, because the Detector, InfoForTwo and
		// Undercover result screens take it as their next screen.
		EventCards.Build(gm);
		return roleGuard;
	}

	// ---- role reveal ----------------------------------------------------------------------------------

	/// <summary>A guard: the heading and a big label name the player the phone goes to.</summary>
	static GameObject Guard<S>(string name, string hint, string hintArabic) where S : Screen
	{
		var go = Root(name);
		var pass = Bi("PassTo", go.transform, "Pass the phone to", "مرروا الهاتف إلى");
		// The English position is x = -60 and the Arabic one mirrors it to x = 60 at the same
		// height of 400; the Arabic one is held by PositionInArabic.
		pass.transform.localPosition = new Vector3(-60, 400, 0);
		B.Add<PositionInArabic>(pass.gameObject, "newLocalPos", new Vector3(60, 400, 0));
		// The name text starts empty, and PlayerName is given upperCase true to fill it.
		B.Add<PlayerName>(T("Name", go.transform, null, header).gameObject, "upperCase", true);
		Bi("Hint", go.transform, hint, hintArabic);
		// The Screen component is added last, once its children exist; the heading flag is set in
		// the same call, before the prefab could wake.
		B.Add<S>(go, "hasEventHeading", true);
		return go;
	}

	/// <summary>
	/// Builds both sides under one screen: "Human" holds the Blue view and "Infected" the Red view,
	/// and RoleScreen receives both roots so it can choose between them.
	/// </summary>
	static GameObject Role(GameObject roleGuard, GameObject eventStart)
	{
		var go = Root("RoleScreen");
		var human = B.Obj("Human", go.transform);
		var blueImage = B.Image("Image", human.transform);
		// A PlayerFactionSprite with its default settings; the red image gets none.
		blueImage.gameObject.AddComponent<PlayerFactionSprite>();
		Bi("Side", human.transform, "You work for Blue", "أنت تعمل لصالح الأزرق", header);
		var blueInfo = B.Obj("AgencyInfo", human.transform);
		var blueInstructions = T("Instructions", blueInfo.transform);
		var blueRole = T("Role", B.Obj("RoleBox", blueInfo.transform).transform);
		var count = B.Obj("RedCount", human.transform);
		Bi("Label", count.transform, "Red spies in the game:", "عدد الجواسيس الحمر:");
		T("Count", count.transform).gameObject.AddComponent<InfectedCount>();

		var red = B.Obj("Infected", go.transform);
		var redImage = B.Image("Image", red.transform);
		Bi("Side", red.transform, "You are a Red spy", "أنت جاسوس أحمر", header);
		var redInfo = B.Obj("AgencyInfo", red.transform);
		var redInstructions = T("Instructions", redInfo.transform);
		var redRole = T("Role", B.Obj("RoleBox", redInfo.transform).transform);
		var others = B.Obj("OtherReds", red.transform);
		var othersText = Scenes.T("OtherRedsText", others.transform, null, null, true);
		var block = B.Obj("OtherRedsBlock", red.transform);
		var list = B.Obj("List", block.transform);
		// The three angles go to the list that holds the other red spies' entries.
		B.Add<AlternateChildRotations>(list, "rotations", new[] { -2f, 1.5f, -1f });

		// Each entry is a prefab with an Image and a header-font name; it is passed to RoleScreen
		// as infectedPlayerPrefab, with the list above as infectedList.
		var entry = B.Prefab("RedSpyEntry");
		entry.AddComponent<Image>();
		T("Name", entry.transform, null, header);
		// Both arrays hold Blue at index 0 and Red at index 1, so instructionTexts and roleTexts
		// must keep the same order.
		B.Add<RoleScreen>(go, "hasPlayerTag", true, "isPrivate", true, "roleGuardScreen", roleGuard, "eventStartScreen", eventStart,
			"humanUI", human, "infectedUI", red, "infectedList", Rt(list), "infectedPlayerPrefab", entry, "otherInfectedText", othersText,
			"instructionTexts", new[] { blueInstructions, redInstructions }, "roleTexts", new[] { blueRole, redRole },
			"redAgencyInfo", Rt(redInfo), "blueAgencyInfo", Rt(blueInfo), "otherRedsInfo", Rt(others), "otherRedsBlock", Rt(block),
			"redImage", Rt(redImage.gameObject), "blueImage", Rt(blueImage.gameObject));
		return go;
	}

	// ---- event round ----------------------------------------------------------------------------------

	static GameObject EventStart(GameObject next)
	{
		var go = Root("EventStartScreen");
		Bi("Title", go.transform, "Operations", "العمليات", header);
		Bi("Text", go.transform, "Each of you gets a secret card in turn.", "يحصل كل واحد منكم على بطاقة سرية بدوره.");
		B.Add<EventStartScreen>(go, "isShared", true, "nextScreen", next);
		return go;
	}

	/// <summary>The phone goes from the last role reveal to the table; Back reopens EventStartScreen, which only
	/// rebuilds the event queue (safe, GAPS-scene "GuardScreen.GoBack").</summary>
	static GameObject GuardBeforeEvents(GameObject next)
	{
		var go = Root("GuardScreen");
		Bi("Text", go.transform, "Put the phone where everyone can see it.", "ضعوا الهاتف حيث يراه الجميع.");
		var back = B.Button("Back", go.transform);
		Bi("Text", back.transform, "Back", "رجوع");
		// The Screen has to exist before the wiring on the next line, because the persistent
		// listener targets this GuardScreen, so each clone's Back calls its own copy.
		var screen = B.Add<GuardScreen>(go, "isShared", true, "backButton", back.gameObject, "nextScreen", next);
		B.Wire(back, screen, "GoBack");
		return go;
	}

	static GameObject EventDescription()
	{
		var go = Root("EventDescriptionScreen");
		var image = B.Image("Image", go.transform);
		// Made as a HybridRtlText directly rather than through T, so its font and FontSetter are
		// added by hand.
		var description = B.Obj("Description", go.transform).AddComponent<HybridRtlText>();
		description.font = body;
		description.gameObject.AddComponent<FontSetter>();
		// MiddleRight is handed to ArabicAlignment as the alignment for the description.
		B.Add<ArabicAlignment>(description.gameObject, "textAlignment", TextAnchor.MiddleRight);
		B.Add<EventDescriptionScreen>(go, "hasPlayerTag", true, "hasEventHeading", true, "isShared", true,
			"eventDescription", description, "eventImage", image);
		return go;
	}

	/// <summary>Between two players' cards: waits the scanner's charge time, then the next description (or the vote).</summary>
	static GameObject EventWaiting(GameObject description, GameObject voteStart)
	{
		var go = Root("EventWaitingScreen");
		// The hum clip sits on the screen's own AudioSource, and the AudioFader on the same object
		// is given a fade time of 0.5 s.
		go.AddComponent<AudioSource>().clip = Clip("ScannerHum");
		B.Add<AudioFader>(go, "defaultFadeTime", 0.5f);
		var clock = B.Image("Clock", go.transform);
		// The arm ticks every second by -30 degrees, so twelve ticks make a full turn.
		B.Add<ClockArm>(B.Image("Arm", clock.transform).gameObject, "tickTime", 1f, "tickAngle", -30f);
		Bi("Waiting", go.transform, "Next card.", "البطاقة التالية.");
		var scanner = B.Obj("Scanner", go.transform);
		var mesh = scanner.AddComponent<MeshRenderer>();
		B.Add<BilingualTexture>(scanner, "englishSprite", Tex("Scanner-English"), "arabicSprite", Tex("Scanner-Arabic"), "screenMesh", mesh);
		var label = B.Obj("ScannerLabel", scanner.transform);
		// One TextMesh holds both words at once; ArabicTextMesh sits beside it.
		label.AddComponent<TextMesh>().text = "SCANNER الماسح";
		label.AddComponent<ArabicTextMesh>();
		// nextScreen points back to the description for the next player's card, and
		// voteStartScreen is the way out to the vote.
		B.Add<EventWaitingScreen>(go, "hasEventHeading", true, "isShared", true, "nextScreen", description, "voteStartScreen", voteStart,
			"audioDelay", 0.2f, "continueSound", Clip("ScannerDone"));
		return go;
	}

	// ---- vote -----------------------------------------------------------------------------------------

	/// <summary>The discussion: its own countdown (the overlay timer defers to it), the list of events played.</summary>
	static GameObject VoteStart(GameObject next)
	{
		var go = Root("VoteStartScreen");
		go.AddComponent<AudioSource>().clip = Clip("Countdown");
		L("Title", go.transform, "Discussion", header);
		var timer = Scenes.T("Timer", go.transform, null, header, true);
		timer.gameObject.AddComponent<AudioSource>().clip = Clip("Tick");
		// EventTimer drives the countdown shown in this text, and the AudioSource beside it holds
		// the tick clip.
		timer.gameObject.AddComponent<EventTimer>();
		var list = B.Obj("EventList", go.transform);

		var entry = B.Prefab("PlayerEventEntry");
		entry.AddComponent<Image>();
		entry.AddComponent<Button>();
		B.Add<ButtonAnim>(entry, "offset", new Vector2(0, -6));
		entry.AddComponent<ButtonSound>();
		B.Add<PlayerEventEntry>(entry, "eventImage", B.Image("Image", entry.transform), "eventName", T("Event", entry.transform),
			"playerName", T("Player", entry.transform));
		// closeTabTime is 10 s before the time limit, matching startAudioTime 10; for instance, a
		// limit of 60 s would close the tab at 50 s.
		var screen = B.Add<VoteStartScreen>(go, "isShared", true, "nextScreen", next, "screenTimeLimit", Globals.VOTE_START_TIME,
			"continueSound", Clip("Gong"), "startAudioTime", 10f, "closeTabTime", Globals.VOTE_START_TIME - 10f, "listParent", Rt(list), "listEntry", entry);
		// overrideTimer is set on the component directly after Add rather than through the
		// field-value pairs.
		screen.overrideTimer = true;
		return go;
	}

	static GameObject Vote(GameObject voteGuard, GameObject results)
	{
		var go = Root("VoteScreen");
		var instructions = T("Instructions", go.transform);
		var defector = B.Image("DefectorImage", go.transform).gameObject;
		// No grid: PlayerPicker.Start would reset the offsets and so undo VoteScreen's shift that hides the list from a defector.
		var list = B.Obj("Players", go.transform);

		// This picker cell is built apart from EventCards' cell of the same name: its name uses
		// the header font, and maxScaleY is 0.05.
		var button = B.Prefab("PlayerButton");
		var b = B.Button("Button", button.transform);
		b.gameObject.AddComponent<DownUpEvent>();
		var name = T("Name", b.transform, null, header);
		B.Add<PlayerPickerOrientation>(button, "text", Rt(name.gameObject), "maxScaleY", 0.05f);
		// Exactly one pick, with forcePicks false and the active player left out.
		B.Add<PlayerPicker>(list, "excludeActivePlayer", true, "minPicks", 1, "maxPicks", 1, "forcePicks", false, "unselectedButton", button);
		// The strings must match the VoteScreen field names as they are written,
		// "voteInsturctions" included.
		B.Add<VoteScreen>(go, "hasEventHeading", true, "isPrivate", true, "nextScreen", voteGuard, "voteResultsScreen", results,
			"theList", list, "voteInsturctions", instructions, "defectorImage", defector);
		return go;
	}

	/// <summary>Ballots drawn one by one onto a ranking; a clear leader is voted out (VoteResultsScreen.RevealVotes).</summary>
	static GameObject VoteResults(GameObject next)
	{
		var go = Root("VoteResultsScreen");
		// Not screen-controlled: with no transition delay the previous screen's Continue sends those out after this Init.
		var title = Trans("Title", go.transform);
		// With screenControlled false and defaultIn true, the title starts shown and this screen's
		// own transitions do not hide it.
		B.Set(title, "screenControlled", false);
		B.Set(title, "defaultIn", true);
		Bi("Text", title.transform, "The votes are in. Hold to count them.", "انتهى التصويت. اضغطوا مطولًا لفرز الأصوات.", header);
		var ranking = B.Obj("Ranking", go.transform);
		// Entries are listEntrySize 100 high and the layout spacing is 110, which leaves 10
		// between rows.
		Rt(ranking).sizeDelta = new Vector2(600, 700);
		var layout = B.Add<MovingLayout>(ranking, "spacing", 110f, "speed", 8f);

		var ballot = B.Prefab("Ballot");
		Rt(ballot).sizeDelta = new Vector2(420, 120);
		ballot.AddComponent<Image>();
		ballot.AddComponent<BallotAnimator>();
		T("Name", ballot.transform, null, header);
		var entry = B.Prefab("RankingEntry");
		entry.AddComponent<Image>();
		B.Add<RandomRotation>(entry, "minRotation", -2f, "maxRotation", 2f);
		T("Name", entry.transform);
		T("Votes", entry.transform, null, header);
		// Ballots start at y = -1400, hang at the centre and then move up; empty ballots wait at y
		// = -700 at 0.8 scale. The three phase times add up to 0.4 + 0.8 + 0.4 = 1.6 s.
		B.Add<VoteResultsScreen>(go, "isShared", true, "nextScreen", next, "initialUI", new[] { title }, "rankingList", layout,
			"ballotPrefab", ballot, "rankingListEntryPrefab", entry, "moveInCurve", AnimationCurve.EaseInOut(0, 0, 1, 1),
			"moveUpCurve", AnimationCurve.EaseInOut(0, 0, 1, 1), "initialDelay", 0.5f, "nextVoteDelay", 0.3f, "endDelay", 1f,
			"moveInTime", 0.4f, "hangTime", 0.8f, "moveUpTime", 0.4f, "minRotation", -8f, "maxRotation", 8f,
			"startPosition", new Vector2(0, -1400), "hangPosition", Vector2.zero, "listEntrySize", new Vector2(500, 100),
			"emptyBallotScale", 0.8f, "emptyBallotSpawnDelay", 0.1f, "emptyBallotMoveInTime", 0.3f, "emptyBallotPosition", new Vector2(0, -700),
			"firstBallotDelay", 0.5f, "emptyBallotInSound", Clip("BallotIn"), "emptyBallotOutSound", Clip("BallotOut"),
			"ballotInSound", Clip("BallotShow"), "ballotUpSound", Clip("BallotUp"), "ballotCountSound", Clip("BallotCount"));
		return go;
	}

	// ---- results and end ------------------------------------------------------------------------------

	/// <summary>The voted-out player's side and side changes, the winner, then each other player's win condition.</summary>
	static GameObject PlayerResult(GameObject next)
	{
		var go = Root("PlayerResultScreen");
		// The faction logo has an Animator; the host's Driver prints (Red) or (Blue) for any
		// Animator whose "IsRed" is set.
		var logo = B.Image("FactionLogo", go.transform).gameObject.AddComponent<Animator>();
		var name = T("PlayerName", go.transform, null, header);
		var frame = B.Obj("OtherStatuses", go.transform);
		Rt(frame).sizeDelta = new Vector2(900, 600);
		var holder = B.Obj("Holder", frame.transform);
		// Slides (PivotOut) and fades (Animator) in once every reveal is done.
		var banner = B.Obj("ContinueBanner", go.transform);
		L("Text", banner.transform, "Continue");
		banner.AddComponent<Animator>();
		// PivotOut slides the banner vertically with an outPosition of 2, and the UITransition
		// below is what PlayerResultScreen holds as continueBanner.
		B.Add<PivotOut>(banner, "orientation", PivotOut.Orientation.Vertical, "outPosition", 2f);
		var continueBanner = banner.AddComponent<UITransition>();

		var other = B.Prefab("OtherPlayerBanner");
		other.AddComponent<Image>();
		B.Add<StatusBanner>(other, "playerName", T("Player", other.transform, null, header), "winCondition", T("WinCondition", other.transform),
			"resultText", T("Result", other.transform, null, header));
		var winner = Banner("WinnerBanner");
		// GetChild(0) relies on Banner having made the Text as the winner banner's first and only
		// child.
		B.Add<MaxWidth>(winner, "target", winner.transform.GetChild(0).GetComponent<Text>(), "maxWidth", 900f, "verticalPadding", 20f, "horizontalPadding", 40f);
		// hasFingerButton is false, so this screen moves on by its own timed reveals and endDelay
		// rather than by the finger button.
		B.Add<PlayerResultScreen>(go, "isShared", true, "hasFingerButton", false, "nextScreen", next, "factionLogo", logo,
			"playerStatusBanner", Banner("StatusBanner"), "inBetweenBanner", Banner("InBetweenBanner"), "winnerBanner", winner,
			"otherPlayerStatusBanner", other, "otherStatusHolder", Rt(holder), "activePlayerName", name, "otherStatusHolderSnap", 5f,
			"continueBanner", continueBanner, "startFlippingDelay", 1f, "activePlayerRevealDelay", 1.5f, "activePlayerPreStatusDelay", 0.5f,
			"activePlayerStatusRevealDelay", 1f, "otherPlayerStatusRevealDelay", 0.7f, "shrinkDelay", 0.5f, "winningFactionRevealDelay", 1.5f,
			"endDelay", 1f, "tieRevealDelay", 1f, "tieShrinkDelay", 0.5f, "statusBannerChildIndex", 2);
		return go;
	}

	static GameObject Banner(string name)
	{
		var go = B.Prefab(name);
		go.AddComponent<Image>();
		T("Text", go.transform, null, header);
		return go;
	}

	/// <summary>Winners and losers with their status icons; holding restart goes back to the start screen.</summary>
	static GameObject End(GameObject startScreen)
	{
		var go = Root("EndScreen");
		var list = B.Obj("PlayerList", go.transform);
		// Restart is screen-controlled through its Animator, and RestartButton on it is passed to
		// EndScreen as restartButton.
		var restart = Trans("Restart", go.transform);
		var hold = B.Image("Hold", restart.transform);
		B.Add<HoldButton>(hold.gameObject, "holdTime", 1.5f, "decayTime", 0.5f);
		L("Text", hold.transform, "HoldToRestart");
		// Filled makes the image draw by its fill amount.
		B.Image("Fill", restart.transform).type = Image.Type.Filled;
		restart.gameObject.AddComponent<RestartButton>();

		var icon = B.Prefab("StatusIcon");
		icon.AddComponent<Image>();
		icon.AddComponent<Button>();
		// nextScreen is the start screen, which closes the whole game loop.
		B.Add<EndScreen>(go, "isShared", true, "hasFingerButton", false, "nextScreen", startScreen, "playerList", Rt(list),
			"humanEntry", Entry("BlueEntry", "Blue", "أزرق"), "infectedEntry", Entry("RedEntry", "Red", "أحمر"),
			"winnerSpacer", Spacer("WinnerSpacer", "Winners"), "loserSpacer", Spacer("LoserSpacer", "Losers"),
			"statusEffectIcon", icon, "restartButton", restart);
		return go;
	}

	/// <summary>A player's line: the name (first Text), the side, and Container/StatusEffects for the icons.</summary>
	static GameObject Entry(string name, string side, string sideArabic)
	{
		// The Text sits on the entry's root, added before the Side child, so the root's own Text
		// comes first when the Texts are looked up.
		var go = Trans(name, B.prefabs).gameObject;
		go.AddComponent<Text>().font = header;
		Bi("Side", go.transform, side, sideArabic);
		// The icons' holder is nested two levels down, at Container/StatusEffects.
		B.Obj("StatusEffects", B.Obj("Container", go.transform).transform);
		return go;
	}

	static GameObject Spacer(string name, string key)
	{
		var go = Trans(name, B.prefabs).gameObject;
		L("Text", go.transform, key, header);
		return go;
	}

	// ---- helpers --------------------------------------------------------------------------------------

	/// <summary>A screen prefab root: its own canvas, as a screen instantiated without a parent has.</summary>
	static GameObject Root(string name)
	{
		var go = B.Prefab(name);
		go.AddComponent<Canvas>();
		return go;
	}

	static RectTransform Rt(GameObject go)
	{
		return (RectTransform)go.transform;
	}

	static Text T(string name, Transform parent, string text = null, Font font = null)
	{
		return Scenes.T(name, parent, text, font);
	}

	/// <summary>A label from the Strings files (TextSetter; its FontSetter swaps the font with the language).</summary>
	static Text L(string name, Transform parent, string key, Font font = null)
	{
		return Scenes.L(name, parent, key, font);
	}

	/// <summary>A label with its own English and Arabic text (BilingualSystem shapes the Arabic and aligns it right).</summary>
	internal static Text Bi(string name, Transform parent, string english, string arabic, Font font = null)
	{
		// The text first holds the English string; BilingualSystem gets both strings under the
		// field names "englishText" and "arabiText".
		var t = T(name, parent, english, font);
		B.Add<BilingualSystem>(t.gameObject, "englishText", english, "arabiText", arabic, "shouldChangeAlignment", true);
		return t;
	}

	/// <summary>A screen-controlled element shown and hidden through its Animator's "In".</summary>
	static UITransition Trans(string name, Transform parent)
	{
		var go = B.Obj(name, parent);
		// The Animator is added first so that the UITransition has it beside it; the host's Driver
		// treats an element whose Animator has "In" false as off screen.
		go.AddComponent<Animator>();
		return go.AddComponent<UITransition>();
	}

	static AudioClip Clip(string name)
	{
		// An AudioClip that carries only a name, so every screen field that needs a clip has one,
		// and the name shows which sound it is.
		return new AudioClip { name = name };
	}

	static Texture Tex(string name)
	{
		// A Texture2D that carries only a name, so each BilingualTexture field holds a texture
		// named for its language.
		return new Texture2D { name = name };
	}
}
