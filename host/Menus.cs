// MainScene's canvas: the overlays every screen sets (heading, player tag, finger button, labels), the
// in-game references, the event and roles menus, the popups, the pause menu and the debug panel.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The transform of a GameObject or of a component's object.</summary>
	static Transform P(object parent)
	{
		// Lets the builders take either a GameObject or any component as a parent, as with
		// Obj("ClockArm", timer) where timer is a Text. Anything that is not a GameObject is cast
		// to Component, so a null or a plain object throws here rather than making an unparented
		// object.
		return parent is GameObject ? ((GameObject)parent).transform : ((Component)parent).transform;
	}

	/// <summary>
	/// Unlike Build.Obj, the object is always made active, so its components wake as soon as they
	/// are added.
	/// </summary>
	static GameObject Obj(string name, object parent)
	{
		return Build.Obj(name, P(parent));
	}

	/// <summary>
	/// GetComponent gives null when the object carries no RectTransform, and callers pass that null
	/// on as a layout or tab field.
	/// </summary>
	static RectTransform Rect(GameObject go)
	{
		return go.GetComponent<RectTransform>();
	}

	/// <summary>A pull tab's handle: an image with a label, the part of a closed tab that stays in view.</summary>
	static GameObject Handle(string name, GameObject panel, string key)
	{
		// The handle is made as a child of the panel it opens. Driver.Walk hides everything under
		// a closed tab's target except the handle, so the label still shows and can still be
		// tapped while the tab is closed.
		var h = Obj(name, panel);
		h.AddComponent<Image>();
		L("Text", h.transform, key);
		return h;
	}

	/// <summary>
	/// Builds the overlays on canvas c and stores each one in a GameManager field. Screens show or
	/// hide them through those fields, so the fields must be set before any screen opens.
	/// </summary>
	static void Overlays(Transform c)
	{
		Build.Image("Blackout", c).gameObject.AddComponent<IPhoneXBlackout>();
		gm.eventHeading = Trans("Heading", c);
		gm.eventHeadingText = T("HeadingText", gm.eventHeading.transform);
		// The screen's time limit counting down; screens with their own timer override it.
		var timer = T("Timer", c, "", null, true);
		timer.gameObject.AddComponent<Animator>();
		// The canvas timer steps aside whenever the active screen runs its own timer, which is how
		// two countdowns are kept from showing at once.
		Build.Add<EventTimer>(timer.gameObject, "deferToScreenTimer", true);
		// With these values the arm turns -6 on each tick, so 60 ticks add up to -360, one full
		// turn.
		Build.Add<ClockArm>(Obj("ClockArm", timer), "tickTime", 1f, "tickAngle", -6f);

		gm.playerTag = Trans("PlayerTag", c);
		var name = T("PlayerName", gm.playerTag.transform);
		name.gameObject.AddComponent<PlayerName>();
		// The player tag is sized from its name text, capped at a width of 800, with 40 of
		// horizontal padding and 10 of vertical padding around the name.
		Build.Add<MaxWidth>(gm.playerTag.gameObject, "target", name, "maxWidth", 800f, "verticalPadding", 10f, "horizontalPadding", 40f);
		Build.Add<PositionInArabic>(gm.playerTag.gameObject, "newLocalPos", new Vector3(-300, 0, 0));

		gm.fingerButton = Trans("FingerButton", c);
		// Driver.Next finds this ContinueButton with FindObjectOfType and holds a pointer down on
		// it until the active screen changes, for at most 5 seconds. A second ContinueButton in
		// the scene could be picked instead.
		var cont = Obj("ContinueButton", gm.fingerButton);
		cont.AddComponent<Image>();
		var mask = Build.Image("Mask", cont.transform).rectTransform;
		mask.sizeDelta = new Vector2(200, 0);
		// The mask is given a width of 200 and a height of 0, which matches maskStartHeight 0.
		// maskFullHeight 200 is the height it grows to.
		Build.Add<ContinueButton>(cont, "maskTransform", mask, "maskStartHeight", 0f, "maskFullHeight", 200f);
		Build.Add<ButtonAnim>(cont, "offset", new Vector2(0, -8));
		L("Text", cont.transform, "Continue");

		gm.hideScreenLabel = Trans("HideScreenLabel", c);
		L("Text", gm.hideScreenLabel.transform, "HideScreenLabel");
		gm.shareLabel = Trans("ShareLabel", c);
		L("Text", gm.shareLabel.transform, "ShareLabel");

		// The overview: a tab on the start screen, open on a first start, three pages.
		gm.overviewMenu = Trans("Overview", c);
		var ov = Obj("OverviewPopup", gm.overviewMenu);
		gm.overviewTab = Tab(Handle("OverviewHandle", ov, "Overview"), Rect(ov), true);
		var pages = Obj("Pages", ov);
		var pageParent = Obj("PageParent", pages);
		// Makes three pages, which must match the pageCount of 3 given to the Paginator below.
		for (int i = 1; i <= 3; i++)
			L("Page" + i, pageParent.transform, "OverviewPage" + i);
		var dots = Obj("PageButtons", pages);
		// The page dots are made under Build.prefabs, so they stay asleep and act only as prefabs.
		// A page is 1080 wide, and a drag of 100 is the flipDistance.
		var paginator = Build.Add<Paginator>(pages, "pageParent", Rect(pageParent), "pageWidth", 1080f, "pageCount", 3,
			"snapSpeed", 10f, "flipDistance", 100f, "currentPageButton", Build.Image("CurrentPage", Build.prefabs).gameObject,
			"otherPageButton", Build.Image("OtherPage", Build.prefabs).gameObject, "pageButtonParent", Rect(dots));
		var prev = Btn("PreviousPage", pages, null, null, "<");
		var next = Btn("NextPage", pages, null, null, ">");
		// These are runtime listeners rather than persistent ones. That is fine here because this
		// canvas is a scene object, not a prefab that gets cloned, so the lambdas keep pointing at
		// the right paginator.
		prev.onClick.AddListener(() => paginator.Flip(-1));
		next.onClick.AddListener(() => paginator.Flip(1));
		// The page buttons are made after the Paginator, because their listeners need the
		// paginator, so their fields are set only after Add has returned.
		Build.Set(paginator, "prevPageButton", prev.gameObject);
		Build.Set(paginator, "nextPageButton", next.gameObject);

		// The in-game references: events in play, roles in play, statuses.
		var indicator = Build.Image("SelectionIndicator", Build.prefabs).gameObject;
		var entry = MenuEntry();
		gm.eventReference = Trans("EventReferenceTag", c);
		var evPanel = Obj("EventReference", gm.eventReference);
		gm.eventReferenceTab = Tab(Handle("EventReferenceHandle", evPanel, "Events"), Rect(evPanel), true);
		var evList = Obj("EventList", evPanel);
		var hidden = Build.Prefab("HiddenAgendaBanner");
		L("Text", hidden.transform, "HiddenEventTitle");
		Build.Add<EventReference>(evPanel, "eventListParent", Rect(evList), "eventListEntry", entry, "gridLayout", Build.Prefab("Grid"),
			"hiddenAgendaBanner", hidden, "spacer", Build.Prefab("Spacer"), "selectedEventName", T("SelectedEventName", evPanel.transform),
			"selectedEventDescription", T("SelectedEventDescription", evPanel.transform), "selectedEventImage", Build.Image("SelectedEventImage", evPanel.transform),
			"selectedIndicatorPrefab", indicator);

		gm.rolesReference = Trans("RolesReferenceTag", c);
		var roPanel = Obj("RolesReference", gm.rolesReference);
		gm.rolesReferenceTab = Tab(Handle("RolesReferenceHandle", roPanel, "Roles"), Rect(roPanel), true);
		Build.Add<RolesReference>(roPanel, "rolesLayout", Rect(Obj("RoleList", roPanel)), "rolesEntry", entry,
			"selectedRoleName", T("SelectedRoleName", roPanel.transform), "selectedRoleDescription", T("SelectedRoleDescription", roPanel.transform),
			"selectedRoleImage", Build.Image("SelectedRoleImage", roPanel.transform), "selectedIndicatorPrefab", indicator);

		gm.referenceTag = Trans("ReferenceTag", c);
		var stPanel = Obj("StatusReference", gm.referenceTag);
		gm.statusReferenceTab = Tab(Handle("StatusHandle", stPanel, "Statuses"), Rect(stPanel), true);
		var statusEntry = Build.Prefab("StatusEntry");
		statusEntry.AddComponent<Image>();
		statusEntry.AddComponent<Button>();
		Build.Add<ReferenceMenu>(stPanel, "statusLayout", Rect(Obj("StatusList", stPanel)), "statusEntry", statusEntry,
			"selectedStatusName", T("SelectedStatusName", stPanel.transform), "selectedStatusDescription", T("SelectedStatusDescription", stPanel.transform),
			"selectedStatusImage", Build.Image("SelectedStatusImage", stPanel.transform), "selectionIndicatorPrefab", indicator);

		// The discussion text shown during the vote's discussion (its tab opened by the vote start screen).
		gm.discussionText = Trans("Discussion", c);
		var dPanel = Obj("DiscussionPanel", gm.discussionText);
		// The discussion tab is not kept in a GameManager field, so nothing here opens it.
		Tab(Handle("DiscussionHandle", dPanel, "Discussion"), Rect(dPanel), true);
	}

	/// <summary>An event or role entry of the menus and references: its name filled by SetMenuButton.</summary>
	static GameObject MenuEntry()
	{
		// The Name text must stay a direct child of this entry. Driver.Shown adds " (faded)" only
		// when the text's parent has a SetMenuButton whose Image alpha is below 1, which a banned
		// entry gets through the 0.4 value.
		var e = Build.Prefab("Entry");
		e.AddComponent<Image>();
		e.AddComponent<Button>();
		Build.Add<SetMenuButton>(e, "bannedAlpha", 0.4f);
		Tmp("Name", e.transform);
		return e;
	}

	static void Menus(Transform c)
	{
		var indicator = Build.Image("SelectionIndicator", Build.prefabs).gameObject;
		var entry = MenuEntry();
		gm.eventTab = Trans("EventTab", c);
		var ev = Obj("EventMenu", gm.eventTab);
		Tab(Handle("EventsHandle", ev, "Events"), Rect(ev), true);
		L("PresetTitle", ev.transform, "PresetTitle");
		var presets = Obj("Presets", ev);
		var buy = Obj("BuyDescription", ev);
		L("Text", buy.transform, "BuyTabDescription");
		var list = Obj("EventList", ev);
		var preset = Build.Prefab("Preset");
		// The same pair of materials, selectedMat and unselectedMat, is used for the background,
		// the foreground and the text, so all three parts switch together.
		var presetButton = Build.Add<PresetButton>(preset, "buttonBackground", preset.AddComponent<Image>(),
			"buttonForeground", Build.Image("Foreground", preset.transform), "buttonText", Tmp("Text", preset.transform),
			"selectedBackgroundMaterial", selectedMat, "unselectedBackgroundMaterial", unselectedMat, "selectedForegroundMaterial", selectedMat,
			"unselectedForegroundMaterial", unselectedMat, "selectedTextMaterial", selectedMat, "unselectedTextMaterial", unselectedMat);
		// The TextSetter's key is left empty here, so the preset's own code has to set it.
		presetButton.buttonText.gameObject.AddComponent<TextSetter>();
		preset.AddComponent<Button>();
		var packTab = Build.Prefab("PackTab");
		T("Text", packTab.transform);
		var desc = T("SelectedEventDescription", ev.transform);
		Build.Add<ArabicAlignment>(desc.gameObject, "textAlignment", TextAnchor.UpperRight);
		var ban = Btn("Ban", ev, null, null, "");
		// The EventMenu is placed on the tab's root object rather than on the EventMenu panel,
		// while its layouts and texts all point into the panel.
		Build.Add<EventMenu>(gm.eventTab.gameObject, "buyDescription", buy, "presetLayout", Rect(presets), "presetButton", preset,
			"eventLayout", Rect(list), "packTab", packTab, "spacer", Build.Prefab("Spacer"), "bottomSpacer", Build.Prefab("BottomSpacer"),
			"packLayout", Build.Prefab("Pack"), "eventEntry", entry, "selectedEventName", T("SelectedEventName", ev.transform),
			"selectedEventDescription", desc, "selectedEventImage", Build.Image("SelectedEventImage", ev.transform),
			"bannedEventAlpha", 0.4f, "banButton", ban.gameObject, "selectionIndicatorPrefab", indicator);

		gm.rolesTab = Trans("RolesTab", c);
		var ro = Obj("RolesMenu", gm.rolesTab);
		Tab(Handle("RolesHandle", ro, "Roles"), Rect(ro), true);
		var off = Btn("Off", ro, "RolesOff");
		var balanced = Btn("Balanced", ro, "RolesBalanced");
		var custom = Btn("Custom", ro, "RolesCustom");
		var modeText = T("RoleSelectionDescription", ro.transform);
		var roBuy = Obj("BuyDescription", ro);
		L("Text", roBuy.transform, "BuyTabDescription");
		var roles = Obj("RoleList", ro);
		Build.Add<RolesMenu>(gm.rolesTab.gameObject, "buyDescription", roBuy, "roleSelectionDescription", modeText, "rolesLayout", Rect(roles),
			"roleEntry", entry, "selectedRoleName", T("SelectedRoleName", ro.transform), "selectedRoleDescription", T("SelectedRoleDescription", ro.transform),
			"selectedRoleImage", Build.Image("SelectedRoleImage", ro.transform), "bannedRoleAlpha", 0.4f, "banSelectedButton", Btn("BanRole", ro, null, null, "").gameObject,
			"unselectedButtonMaterial", unselectedMat, "unselectedTextMaterial", unselectedMat, "selectedButtonMaterial", selectedMat,
			"selectedTextMaterial", selectedMat, "rolesOffButton", off, "rolesBalancedButton", balanced, "rolesCustomButton", custom,
			"selectionIndicatorPrefab", indicator);
	}

	/// <summary>A popup's backdrop: tapping it closes the tab (PullTab's closer), a sibling of the tab.</summary>
	static GameObject Closer(GameObject popup)
	{
		// The closer is a full button with its own label. AlphaCollab is added to the same object.
		var b = Btn("Close", popup, "Close");
		b.gameObject.AddComponent<AlphaCollab>();
		return b.gameObject;
	}

	/// <summary>A popup: a tab hidden with its parent while closed, a closer, a text by key.</summary>
	static GameObject Popup(Transform c, string name, string key, out PullTab tab, bool startsAtMax = true, bool closer = true)
	{
		// The box holds the closer and the panel as siblings, so closing the panel's tab does not
		// hide the backdrop unless the tab hides its parent as well.
		var box = Build.Obj(name + "Box", c);
		// When closer is false, Tab is passed a null closer, as with the Review popup, which has
		// no backdrop.
		var close = closer ? Closer(box) : null;
		var panel = Obj(name + "Popup", box);
		panel.AddComponent<Image>();
		tab = Tab(panel, Rect(panel), startsAtMax, true, close);
		L("Text", panel.transform, key);
		return panel;
	}

	/// <summary>
	/// Builds the value of BuyPackPopup's private nested Date type by reflection. GetNestedType
	/// with only NonPublic returns null for a public nested type, and CreateInstance would then
	/// throw. Because the fields are set on the object that is returned, this works whether Date is
	/// a class or a boxed struct.
	/// </summary>
	static object Date(int y, int m, int d)
	{
		var date = Activator.CreateInstance(typeof(BuyPackPopup).GetNestedType("Date", BindingFlags.NonPublic));
		Build.Set(date, "year", y);
		Build.Set(date, "month", m);
		Build.Set(date, "day", d);
		return date;
	}

	static void Popups(Transform c)
	{
		PullTab postBuy, error, nothing, buyTab, reviewTab, loopTab;
		// The buy popup starts at max and has a closer. The three outcome popups below start at
		// min and are stacked over it.
		var panel = Popup(c, "Buy", "BuyTabTitle", out buyTab);
		// The purchase's outcome, over the buy popup: each opened with SetUpState(true), so they rest at min.
		Popup(c, "PostBuy", "PostBuyText", out postBuy, false);
		Popup(c, "Error", "ErrorText", out error, false);
		Popup(c, "NothingRestored", "NothingRestoredText", out nothing, false);

		var regular = L("Description", panel.transform, "BuyTabDescription").gameObject;
		var sale = L("SaleDescription", panel.transform, "SaleDescription").gameObject;
		var price = T("Price", panel.transform, "", null, true);
		var saleTag = Obj("SalePriceTag", panel);
		var restoreRow = Obj("RestoreRow", panel);
		// The BuyPackPopup is placed on the box, the panel's parent, so it sits beside the closer
		// and not on the tab's panel.
		gm.buyTab = buyTab;
		// A sale that has ended: the regular pack is sold.
		gm.buyPackPopup = Build.Add<BuyPackPopup>(panel.transform.parent.gameObject, "packID", "Pack01", "buyButton", Btn("Buy", panel, null, null, ""),
			"restoreButton", Btn("Restore", restoreRow, "Restore"), "postBuyTab", postBuy, "priceText", price, "salePriceTag", saleTag,
			"salePriceText", T("SalePrice", saleTag.transform, "", null, true), "errorTab", error, "nothingRestoredTab", nothing, "regularDescription", regular,
			"saleDescription", sale, "saleStartDate", Date(2019, 11, 29), "saleEndDate", Date(2019, 12, 3));

		// The review popup has no closer, so only its Review and Dismiss buttons close it.
		panel = Popup(c, "Review", "ReviewText", out reviewTab, true, false);
		gm.reviewTab = reviewTab;
		Build.Add<ReviewPopup>(panel.transform.parent.gameObject, "reviewButton", Btn("Review", panel, "Review"), "dismissButton", Btn("Dismiss", panel, "Dismiss"));

		panel = Popup(c, "Loop", "LoopText", out loopTab);
		gm.loopTab = loopTab;
		var link = Build.Add<OpenURL>(Obj("LoopLink", panel), "url", "https://www.game.example/loop",
			"androidUrl", "https://play.google.com/store/apps/details?id=com.example.loop", "iosUrl", "https://itunes.apple.com/app/id0000000001");
		// Every link opened here shows up in Driver.Report as a "url:" line, read from
		// Application.openedURLs.
		Btn("Loop", link, null, link.Open, "www.game.example/loop");
		var opener = Obj("Website", panel).AddComponent<URLOpener>();
		Btn("WebsiteLink", opener, null, () => opener.OpenURL("https://www.game.example"), "www.game.example");
		var feedback = Obj("FeedbackLink", panel).AddComponent<Feedback>();
		Btn("Feedback", feedback, "Feedback", feedback.OpenFeedbackPage);
	}

	static void PauseMenu(Transform c)
	{
		gm.pauseTag = Trans("PauseTag", c);
		var button = Obj("Pause", gm.pauseTag);
		button.AddComponent<Image>();
		// This Animator has no AnimatorDefaults, so "In" is never set on it and Driver.Walk keeps
		// the pause button listed.
		var block = button.AddComponent<Animator>();
		// The icon and the menu go through Build.Animator, so "In" starts false. Driver.Walk skips
		// them and everything under them until "In" is set true.
		var icon = Build.Animator(Obj("PausedIcon", button));
		Build.Add<PauseButton>(button, "blockAnim", block, "inAnim", icon);
		var menu = Obj("PauseMenu", gm.pauseTag);
		gm.pauseMenuAnim = Build.Animator(menu);
		L("Paused", menu.transform, "Pause");
		var sound = Btn("Sound", menu, null, null, "");
		sound.onClick.AddListener(sound.gameObject.AddComponent<ToggleSound>().Toggle);
		var heading = T("LanguageHeading", menu.transform, "Language");
		// The heading's English and Arabic texts and its alignment switch are given here. The
		// field name arabiText is kept exactly as the component declares it.
		Build.Add<BilingualSystem>(heading.gameObject, "englishText", "Language", "arabiText", "اللغة", "shouldChangeAlignment", true);
		var langs = Obj("Languages", menu);
		// The language button is a prefab, and LanguageMenu places its copies under the Languages
		// object it was given as listContainer.
		var langButton = Build.Prefab("LanguageButton");
		langButton.AddComponent<Image>();
		langButton.AddComponent<Button>();
		Build.Add<LanguageButton>(langButton, "selectedMaterial", selectedMat, "unselectedMaterial", unselectedMat);
		T("Text", langButton.transform);
		Build.Add<LanguageMenu>(langs, "languageButton", langButton, "listContainer", langs.transform);
		var feedback = Obj("FeedbackLink", menu).AddComponent<Feedback>();
		Btn("Feedback", feedback, "Feedback", feedback.OpenFeedbackPage);
	}

	static void DebugPanel(Transform c)
	{
		var dbg = Build.Obj("Debug", c);
		dbg.AddComponent<TakeScreenshot>();
		var panel = Obj("DebugPanel", dbg);
		Build.Add<DebugMenu>(dbg, "menuPanel", panel);
		// Each first text is the label shown before any click and the second is the one after.
		// Timers and Roles start labelled "on" and the rest "off".
		Toggle(panel, "FastMode", "Fast mode: off", "Fast mode: on", gm.ToggleFastMode);
		Toggle(panel, "Timers", "Timers: on", "Timers: off", gm.ToggleTimerEnabled);
		Toggle(panel, "Imperfect", "Imperfect information: off", "Imperfect information: on", gm.ToggleImperfectInformation);
		Toggle(panel, "VirusCount", "Variable red count: off", "Variable red count: on", gm.ToggleVariableVirusCount);
		Toggle(panel, "ToggleRoles", "Roles: on", "Roles: off", gm.ToggleRoles);
		Btn("TestPlayers", panel, null, gm.AddTestPlayers, "Add test players");
		Btn("TimeUp", panel, null, gm.ScreenTimeUp, "Time up");
		Btn("Back", panel, null, gm.OpenLastScreen, "Back");
		var entry = Build.Prefab("DebugEntry");
		// The debug entry is a plain Text with its font set directly, which gives the debug lists
		// a readable font to copy into their entries.
		entry.AddComponent<Text>().font = bodyFonts[0];
		DebugList<DebugPlayerList>(panel, "PlayerNames", "Player list", entry);
		DebugList<DebugPlayerEvents>(panel, "PlayerEvents", "Player events", entry);
		DebugList<DebugPlayerStatus>(panel, "PlayerStatus", "Player status", entry);
		// The panel is turned off only after all of its children are built, so their components
		// wake while it is active. From then on Driver.Walk skips the panel until DebugMenu shows
		// it.
		panel.SetActive(false);
	}

	static void Toggle(GameObject panel, string name, string text, string altText, UnityEngine.Events.UnityAction click)
	{
		var b = Btn(name, panel, null, click);
		var toggler = Build.Add<TextToggler>(T("Text", b.transform, text, null, true).gameObject, "altText", altText);
		// TextToggler.Toggle is added as one more listener on the button that already calls the
		// game's toggle, so the label flips on every click along with the setting.
		b.onClick.AddListener(toggler.Toggle);
	}

	/// <summary>
	/// The constraint lets the player-events and player-status lists share this builder as kinds of
	/// DebugPlayerList. All three lists use the same entry prefab, and each gets a button that
	/// calls its ToggleList.
	/// </summary>
	static void DebugList<T>(GameObject panel, string name, string label, GameObject entry) where T : DebugPlayerList
	{
		var list = Obj(name, panel).AddComponent<T>();
		list.entryPrefab = entry;
		Btn(name + "Button", panel, null, list.ToggleList, label);
	}
}
