// The two scenes, built in code as their scene files would hold them: "LoadingScene" (the loading screen and its
// title transitions, which loads "MainScene" itself) and "MainScene" (SaveData, Localizer, TimerManager,
// GameManager, then the canvas with every overlay, menu and popup, and the screen prefabs).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public static partial class Scenes
{
	/// <summary>
	/// Pairs each scene name with the method in this class that builds that scene's objects.
	/// </summary>
	public static void Register()
	{
		SceneManager.RegisterScene("LoadingScene", Loading);
		SceneManager.RegisterScene("MainScene", MainScene);
	}

	static void Loading()
	{
		var canvas = Build.Obj("Canvas", null, false);
		var logo = Build.Obj("Logo", canvas.transform);
		logo.AddComponent<Animator>();
		Build.Add<UITransition>(logo, "defaultIn", true);
		Build.Image("StudioLogo", logo.transform);
		var title = Trans("Title", canvas.transform);
		Build.Text("TitleText", title.transform, "Pass and Play");
		var loading = Build.Obj("Loading", canvas.transform);
		Build.Text("Text", loading.transform);
		// Build.Add takes the component's field names and values in alternating pairs. Here
		// LoadingText gets message "Loading" and animTime 0.3.
		Build.Add<LoadingText>(loading, "message", "Loading", "animTime", 0.3f);
		Build.Add<LoadingScreen>(canvas, "logoDelay", 0.2f, "titleDelay", 1f, "logo", logo.GetComponent<UITransition>(),
			"titleScreen", new[] { title });
		canvas.SetActive(true);
	}

	/// <summary>
	/// Set at the top of MainScene before any other builder runs. SetGameManager and the screen
	/// builders write through it, so it must be assigned before them.
	/// </summary>
	static GameManager gm;

	/// <summary>
	/// The order matters. Fonts and materials come first because the Localizer and every T, L, Btn
	/// and Tmp read them. The GameManager is built disabled, and the canvas stays inactive until
	/// all its panels exist. GameManagerRTL comes before the canvas is activated, and the
	/// GameManager is enabled last.
	/// </summary>
	static void MainScene()
	{
		// Build.prefabs is pointed at an inactive root before any Build.Prefab call below.
		Build.prefabs = Build.Obj("Prefabs", null, false).transform;
		// Must run before the Localizer's fields are set and before any T, L, Btn or Tmp call.
		// Those read headerFonts, bodyFonts and tmpBodyFonts, which stay null until Assets fills
		// them.
		Assets();
		Build.Obj("SaveData").AddComponent<SaveData>();
		var loc = Build.Obj("Localizer", null, false);
		// Every array here is indexed by language: 0 is English and 1 is Arabic. This matches the
		// order in which Assets and Mats build the fonts and materials.
		Build.Add<Localizer>(loc, "languages", new[] { "English", "Arabic" },
			"systemLanguages", new[] { SystemLanguage.English, SystemLanguage.Arabic }, "disabledLanguages", new int[0],
			"headerFonts", headerFonts, "bodyFonts", bodyFonts, "tmpHeaderFonts", tmpHeaderFonts, "tmpBodyFonts", tmpBodyFonts,
			"tmpHeaderFontMaterials", Mats("Header"), "tmpHeaderShadowFontMaterials", Mats("HeaderShadow"), "tmpBodyFontMaterials", Mats("Body"));
		// Activated only after all its fields are assigned.
		loc.SetActive(true);
		Build.Obj("TimerManager").AddComponent<TimerManager>();

		var gmObj = Build.Obj("GameManager", null, false);
		gm = gmObj.AddComponent<GameManager>();
		// Its Start opens the first screen, so it runs last (enabled again at the end).
		gm.enabled = false;
		// The sound source and the music player are children of the GameManager object.
		// SetGameManager hands both to gm.
		var audio = Build.Obj("AudioPlayer", gmObj.transform).AddComponent<AudioSource>();
		var music = Build.Obj("Music", gmObj.transform);
		music.AddComponent<AudioSource>().clip = Clip("Music");
		var canvas = Build.Obj("Canvas", null, false);
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<CanvasScaler>();
		canvas.AddComponent<AspectFixer>();
		canvas.AddComponent<CanvasFixer>();
		// Needs gm assigned above. It is called before the canvas contents are built.
		SetGameManager(audio, music);
		Overlays(canvas.transform);
		Menus(canvas.transform);
		Popups(canvas.transform);
		PauseMenu(canvas.transform);
		DebugPanel(canvas.transform);
		// Added after every panel, so it is the canvas's last child. It starts hidden and is
		// handed to gm.inputBlocker.
		var blocker = Build.Image("InputBlocker", canvas.transform).gameObject;
		blocker.SetActive(false);
		gm.inputBlocker = blocker;

		// The screens chain in this order: start, then confirmation, then start info, then the
		// game flow. The info screen is built before the confirmation because Confirmation takes
		// it as its next screen.
		var start = StartScreen();
		var info = StartInfo();
		var confirm = Confirmation(info);
		start.GetComponent<Screen>().nextScreen = confirm;
		// The start screen is gm.initialScreen and is also passed to GameFlow.Build.
		gm.initialScreen = start;
		info.GetComponent<Screen>().nextScreen = GameFlow.Build(gm, start);

		// Activated while gm.enabled is still false.
		gmObj.SetActive(true);
		// Before the canvas: its Start sets isEnglish, which PositionInArabic reads in its own Start.
		Build.Obj("GameManagerRTL").AddComponent<GameManagerRTL>();
		canvas.SetActive(true);
		// Purchaser and AnalyticsManager are created after the canvas is active, just before gm is
		// enabled.
		Build.Obj("Purchaser").AddComponent<Purchaser>();
		Build.Obj("AnalyticsManager").AddComponent<AnalyticsManager>();
		gm.enabled = true;
	}

	/// <summary>
	/// The Config text assets are loaded from Resources under "Config/". The test and forced lists
	/// are set to empty arrays rather than left null. A screenTransitionDelay of 0 is the reason
	/// behind the rule in Trans's summary. The same unselected and selected materials serve both
	/// buttons and texts.
	/// </summary>
	static void SetGameManager(AudioSource audio, GameObject music)
	{
		gm.teamConfig = Config("Teams");
		gm.eventConfig = Config("Events");
		gm.eventSetConfig = Config("EventSets");
		gm.roleConfig = Config("Roles");
		gm.roleSetConfig = Config("RoleSets");
		Build.Set(gm, "statusConfig", Config("Statuses"));
		gm.audioPlayer = audio;
		gm.musicFader = Build.Add<AudioFader>(music, "defaultFadeTime", 1f);
		Build.Set(gm, "transitionSounds", new[] { Clip("Whoosh1"), Clip("Whoosh2"), Clip("Whoosh3"), Clip("Whoosh4") });
		gm.buttonSound = Clip("Button");
		gm.tabSound = Clip("Tab");
		gm.testPlayers = new GameManager.PlayerData[0];
		gm.testVotes = new GameManager.TestVote[0];
		Build.Set(gm, "forcedEventIds", new string[0]);
		Build.Set(gm, "forcedRoleIds", new string[0]);
		Build.Set(gm, "scanChargeTime", 3f);
		Build.Set(gm, "scanChargeTimeVariance", 0.5f);
		gm.screenTransitionDelay = 0;
		gm.humanDnaSprite = Sprite("Blue");
		gm.virusDnaSprite = Sprite("Red");
		gm.neutralDnaSprite = Sprite("Neutral");
		gm.humanColor = new Color(0.2f, 0.5f, 1f);
		gm.infectedColor = new Color(0.9f, 0.2f, 0.2f);
		gm.unselectedButtonMaterial = unselectedMat;
		gm.selectedButtonMaterial = selectedMat;
		gm.unselectedTextMaterial = unselectedMat;
		gm.selectedTextMaterial = selectedMat;
	}

	static TextAsset Config(string name)
	{
		// For example, Config("Teams") loads the TextAsset at "Config/Teams".
		return Resources.Load<TextAsset>("Config/" + name);
	}

	// ---- the screen prefabs of the start -------------------------------------------------------------

	static GameObject StartScreen()
	{
		// Built as a prefab. The player list's children alternate between rotations of -1 and 1,
		// and each row is copied from the PlayerEntry prefab.
		var go = Build.Prefab("EditableStartScreen");
		L("Title", go.transform, "Players");
		var list = Build.Obj("PlayerList", go.transform);
		Build.Add<AlternateChildRotations>(list, "rotations", new[] { -1f, 1f });
		var error = Trans("ErrorTab", go.transform);
		var errorText = T("ErrorText", error.transform);
		var banner = Trans("PlayerLimitBanner", go.transform);
		Btn("LimitBanner", banner.transform, "PlayerLimitBanner");
		Build.Add<EditableStartScreen>(go, "hasOverview", true, "playerList", list.GetComponent<RectTransform>(),
			"playerEntryPrefab", PlayerEntry(), "errorTab", error, "errorText", errorText, "playerLimitBanner", banner);
		return go;
	}

	/// <summary>
	/// PlayerEntryStartScreen receives transforms of the entry's parts. The Clear object carries
	/// the Button, and the row's HorizontalLayoutGroup is passed as myLayout.
	/// </summary>
	static GameObject PlayerEntry()
	{
		var go = Build.Prefab("PlayerEntry");
		var whole = Build.Obj("Entry", go.transform);
		var layout = whole.AddComponent<HorizontalLayoutGroup>();
		var shadow = Build.Image("BoxShadow", whole.transform);
		var box = Build.Image("Box", whole.transform);
		var field = Build.Obj("NameField", box.transform);
		field.AddComponent<Image>();
		field.AddComponent<InputField>();
		var placeholder = Build.Obj("Placeholder", field.transform);
		var ready = Build.Obj("Ready", whole.transform);
		var clear = Build.Obj("Clear", whole.transform);
		clear.AddComponent<Image>();
		clear.AddComponent<Button>();
		Build.Add<PlayerEntryStartScreen>(go, "boxShadow", shadow.transform, "box", box.transform, "placeholderText", placeholder.transform,
			"readyText", ready.transform, "button", clear.transform, "theWholeEntry", whole.transform, "myLayout", layout);
		return go;
	}

	/// <summary>
	/// next becomes this screen's nextScreen. The four buttons are built with no click action here
	/// and are wired to the ConfirmationScreen with Build.Wire after it exists.
	/// </summary>
	static GameObject Confirmation(GameObject next)
	{
		var go = Build.Prefab("ConfirmationScreen");
		var info = T("Info", go.transform);
		var kgb = Btn("KGB", go.transform, null);
		var kgbNumber = Build.Image("KGBNumber", kgb.transform);
		var roles = Btn("Roles", go.transform, null);
		var rolesText = T("RolesText", roles.transform);
		var check = Build.Image("RoleCheckMark", roles.transform);
		var ops = Btn("Operations", go.transform, null);
		var opsText = T("OperationsText", ops.transform);
		var mode = Build.Image("OperationsMode", ops.transform);
		// Sprites("Check", 2) gives Check0 and Check1, and Sprites("Rounds", 3) gives Rounds0 to
		// Rounds2. So the check starts as Check1 and the mode starts as Rounds0.
		var checkSprites = Sprites("Check", 2);
		var modeSprites = Sprites("Rounds", 3);
		// As the scene file holds them: roles on (GameManager.rolesEnabled starts true), one card round.
		check.sprite = checkSprites[1];
		mode.sprite = modeSprites[0];
		var snippet = Build.Obj("Explanation", go.transform);
		var anim = Build.Animator(snippet);
		var explanation = T("ExplanationText", snippet.transform);
		// Starts hidden. Like the KGB button, it calls KGBButton.
		var full = Btn("FullScreenButton", go.transform, null);
		full.gameObject.SetActive(false);
		var screen = Build.Add<ConfirmationScreen>(go, "hasEventHeading", true, "isShared", true, "nextScreen", next,
			"infoText", info, "explanationText", explanation, "roles", rolesText, "operations", opsText,
			"kgbNumber", kgbNumber, "roleCheckMark", check, "operationsMode", mode,
			"kgbNumberSprites", Sprites("Agents", 10), "roleCheckMarkSprites", checkSprites, "operationsModeSprites", modeSprites,
			"explanationSnippet", anim, "fullScreenButton", full.gameObject);
		// The KGB button and the full-screen button are both wired to the same KGBButton handler.
		Build.Wire(kgb, screen, "KGBButton");
		Build.Wire(full, screen, "KGBButton");
		Build.Wire(roles, screen, "RolesButton");
		Build.Wire(ops, screen, "OperationsButton");
		return go;
	}

	static GameObject StartInfo()
	{
		var go = Build.Prefab("StartInfoScreen");
		// The only child is the Info text, which is passed as infoText.
		Build.Add<StartInfoScreen>(go, "hasEventHeading", true, "isShared", true, "infoText", T("Info", go.transform));
		return go;
	}

	// ---- helpers ---------------------------------------------------------------------------------------

	internal static Font[] headerFonts, bodyFonts;
	/// <summary>
	/// Filled by Assets, with index 0 for English and 1 for Arabic. T, Btn and Tmp fall back to
	/// element 0.
	/// </summary>
	static TMP_FontAsset[] tmpHeaderFonts, tmpBodyFonts;
	static Material selectedMat, unselectedMat;

	/// <summary>The art: blank placeholders, one font and material per language.</summary>
	static void Assets()
	{
		// The order matches the Localizer's languages array: English first, then Arabic.
		headerFonts = new[] { new Font("Header-English"), new Font("Header-Arabic") };
		bodyFonts = new[] { new Font("English"), new Font("Arabic") };
		tmpHeaderFonts = new[] { TmpFont("Header-English"), TmpFont("Header-Arabic") };
		tmpBodyFonts = new[] { TmpFont("English"), TmpFont("Arabic") };
		selectedMat = Mat("Selected");
		unselectedMat = Mat("Unselected");
	}

	static TMP_FontAsset TmpFont(string name)
	{
		return new TMP_FontAsset { name = name };
	}

	static Material Mat(string name)
	{
		return new Material { name = name };
	}

	static Material[] Mats(string kind)
	{
		// For example, Mats("Header") gives materials named Header-English and Header-Arabic, in
		// that order.
		return new[] { Mat(kind + "-English"), Mat(kind + "-Arabic") };
	}

	static Sprite Sprite(string name)
	{
		return new Sprite { name = name };
	}

	static Sprite[] Sprites(string name, int n)
	{
		// Names are numbered from 0: Sprites("Agents", 10) gives Agents0 to Agents9. An n of 0
		// gives an empty array.
		var a = new Sprite[n];
		for (int i = 0; i < n; i++)
			a[i] = Sprite(name + i);
		return a;
	}

	static AudioClip Clip(string name)
	{
		// Each clip has a length of 1.
		return new AudioClip { name = name, length = 1 };
	}

	/// <summary>A Text the code fills, in the body font unless another is given; its FontSetter swaps the font with the
	/// language. The game screens and cards use it too.</summary>
	internal static Text T(string name, Transform parent, string text = "", Font font = null, bool plain = false)
	{
		// A null text becomes "". With no font given, the English body font is used, so Assets
		// must have run.
		var t = Build.Text(name, parent, text ?? "", plain);
		t.font = font ?? bodyFonts[0];
		t.gameObject.AddComponent<FontSetter>();
		return t;
	}

	/// <summary>A Text filled from the Strings files by key.</summary>
	internal static Text L(string name, Transform parent, string key, Font font = null)
	{
		// Unlike T, this adds no FontSetter.
		var t = Build.Label(name, parent, key);
		t.font = font ?? bodyFonts[0];
		return t;
	}

	static TextMeshProUGUI Tmp(string name, Transform parent)
	{
		var t = Build.Obj(name, parent).AddComponent<TextMeshProUGUI>();
		t.font = tmpBodyFonts[0];
		t.gameObject.AddComponent<FontSetter>();
		return t;
	}

	/// <summary>A button with a label by key or a literal text (or none), wired to click.</summary>
	static Button Btn(string name, object parent, string key, UnityAction click = null, string text = null)
	{
		// Only when Build.Button made a child is that first child treated as the label. It must
		// carry a Text, which gets the English body font and a FontSetter.
		var b = Build.Button(name, P(parent), text, key);
		if (b.transform.childCount > 0)
		{
			var label = b.transform.GetChild(0).gameObject;
			label.GetComponent<Text>().font = bodyFonts[0];
			label.AddComponent<FontSetter>();
		}
		// When click is null, nothing is added here. Confirmation wires such buttons afterwards
		// with Build.Wire.
		if (click != null)
			b.onClick.AddListener(click);
		return b;
	}

	/// <summary>An element shown and hidden through its Animator's "In" (out at first). None is screen-controlled:
	/// with no transition delay, Continue would send them out after the next screen has set them.</summary>
	static UITransition Trans(string name, Transform parent)
	{
		var go = Build.Obj(name, parent);
		Build.Animator(go);
		return Build.Add<UITransition>(go, "screenControlled", false);
	}

	/// <summary>A pull tab on go moving target; closed at rest (isUp = startsAtMax, as the scene serializes it).</summary>
	static PullTab Tab(GameObject go, RectTransform target, bool startsAtMax, bool hidden = false, GameObject closer = null)
	{
		// Every call resizes the target to 1000 by 1600, replacing any size set earlier.
		target.sizeDelta = new Vector2(1000, 1600);
		var tab = Build.Add<PullTab>(go, "target", target, "startsAtMax", startsAtMax, "smoothTime", 0.1f, "padding", 100f,
			"closer", closer, "maxCloserAlpha", 0.6f);
		// isUp is set directly as well as through startsAtMax, so the tab starts in the state that
		// startsAtMax names.
		tab.isUp = startsAtMax;
		tab.hidden = hidden;
		return tab;
	}
}
