// The event cards as a scene's prefabs would hold them: one per event ID in Config/Events ("Events/<ID>"),
// plus the result screens that follow Detector, InfoForTwo and Undercover.
using System;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using B = Build;

public static class EventCards
{
	static GameManager gm;
	static GameObject pickerButton;

	public static void Build(GameManager gm)
	{
		EventCards.gm = gm;
		pickerButton = PickerButton();
		var data = JSON.Parse(Resources.Load<TextAsset>("Config/Events").text)["Data"];
		for (int i = 0; data[i] != null; i++)
		{
			if (data[i]["Disabled"].AsBool)
				continue;
			string id = data[i]["ID"];
			Resources.RegisterPrefab("Events/" + id, Card(id));
		}
	}

	/// <summary>A private screen prefab of the given Screen type: player tag, heading, hide label, finger button.</summary>
	static Screen NewScreen(string name, Type type, GameObject next)
	{
		var s = (Screen)B.Prefab(name).AddComponent(type);
		B.Set(s, "hasPlayerTag", true);
		B.Set(s, "hasEventHeading", true);
		B.Set(s, "isPrivate", true);
		B.Set(s, "hasFingerButton", true);
		s.nextScreen = next;
		return s;
	}

	static Text T(Transform parent, string name, string text = "")
	{
		return Scenes.T(name, parent, text);
	}

	static GameObject Card(string id)
	{
		var type = typeof(Event).Assembly.GetType(id);
		if (type == null || !typeof(Event).IsAssignableFrom(type))
			type = typeof(Event);
		GameObject next = null;
		if (id == "Detector")
			next = DetectorResult();
		else if (id == "InfoForTwo")
			next = InfoForTwoResults();
		else if (id == "Undercover")
			next = UndercoverResult();
		var card = NewScreen(id, type, next);
		var root = card.transform;
		B.Set(card, "instructionText", T(root, "Instructions"));
		switch (id)
		{
			case "Ambassador":
				B.Set(card, "TheInstructions", T(root, "VirusInstructions"));
				B.Set(card, "worksFor", T(root, "WorksFor"));
				Side(root, false);
				break;
			case "Grudge":
			case "Infatuation":
				B.Set(card, "targetInstructionText", T(root, "TargetInstructions"));
				B.Set(card, "targetText", T(root, "Target", "$TARGET$"));
				break;
			case "OneOfTwo":
			case "TwoFriends":
				B.Set(card, "targetInstructions", T(root, "TargetInstructions"));
				B.Set(card, "targets", T(root, "Targets", "$TARGET$\n$TARGET2$"));
				break;
			case "OneRandom":
			case "HiddenOneRandom":
				B.Add<TargetPlayerName>(T(root, "Target").gameObject, "upperCase", true);
				Side(root, true);
				break;
			case "Confirm":
			case "Flip":
				Side(root, false);
				break;
			case "ChooseVoteShield":
				var options = B.Obj("Options", root).transform;
				B.Set(card, "voteButton", Option(options, "VoteButton", "Vote", "صوت"));
				B.Set(card, "shieldButton", Option(options, "ShieldButton", "Shield", "درع"));
				Materials(card);
				break;
			case "Defect":
				// Defect.Init hides `thebuttons` before it looks up the buttons' components, which finds nothing
				// under an inactive parent; so `thebuttons` is the frame behind the buttons, not their parent.
				B.Set(card, "thebuttons", B.Image("ButtonFrame", root).gameObject);
				var buttons = B.Obj("Buttons", root).transform;
				B.Set(card, "defectButton", Option(buttons, "DefectButton", ""));
				B.Set(card, "stayButton", Option(buttons, "StayButton", ""));
				var loyal = B.Image("LoyalImage", root).gameObject;
				loyal.SetActive(false);
				B.Set(card, "Image", loyal);
				Materials(card);
				break;
			case "Detector":
				Picker(root, 2);
				break;
			case "Brig":
			case "EarlyVote":
			case "Hunter":
			case "InfoForTwo":
			case "NegativeVote":
			case "Power":
			case "Undercover":
			case "Injection":
				Picker(root, 1);
				break;
			case "Swap":
				// Swapping with an Ambassador would change only the active player's side, so Swap does not offer them.
				Picker(root, 1, true);
				break;
		}
		return card.gameObject;
	}

	/// <summary>An option button of ChooseVoteShield or Defect: a Button with a "Block" Image and a Text, in both languages
	/// where the card's own label is given (Defect's texts come from the card's data).</summary>
	static GameObject Option(Transform parent, string name, string label, string arabic = null)
	{
		var b = B.Button(name, parent);
		B.Image("Block", b.transform);
		if (arabic == null)
			T(b.transform, "Text", label);
		else
			GameFlow.Bi("Text", b.transform, label, arabic);
		return b.gameObject;
	}

	static void Materials(Component card)
	{
		B.Set(card, "selectedBlockMaterial", gm.selectedButtonMaterial);
		B.Set(card, "unselectedBlockMaterial", gm.unselectedButtonMaterial);
		B.Set(card, "selectedTextMaterial", gm.selectedTextMaterial);
		B.Set(card, "unselectedTextMaterial", gm.unselectedTextMaterial);
	}

	static void Picker(Transform parent, int picks, bool excludeAmbassador = false)
	{
		B.Add<PlayerPicker>(B.Obj("Picker", parent), "unselectedButton", pickerButton,
			"minPicks", picks, "maxPicks", picks, "excludeActivePlayer", true, "excludeAmbassador", excludeAmbassador);
	}

	/// <summary>One player's cell in a picker: its Button (with an Image) picks on pointer down; the Text is the name.</summary>
	static GameObject PickerButton()
	{
		var root = B.Prefab("PlayerButton");
		var button = B.Button("Button", root.transform);
		button.gameObject.AddComponent<DownUpEvent>();
		var name = T(button.transform, "Name");
		B.Add<PlayerPickerOrientation>(root, "text", name.transform as RectTransform);
		return root;
	}

	static GameObject DetectorResult()
	{
		var s = NewScreen("DetectorResult", typeof(DetectorResult), gm.eventWaitingScreen);
		B.Set(s, "Instructions", T(s.transform, "Instructions"));
		return s.gameObject;
	}

	static GameObject InfoForTwoResults()
	{
		var s = NewScreen("InfoForTwoResults", typeof(InfoForTwoResults), gm.eventWaitingScreen);
		var root = s.transform;
		B.Set(s, "instructions", T(root, "Instructions"));
		B.Add<TargetPlayerName>(T(root, "TargetName").gameObject, "upperCase", true);
		B.Set(s, "target", T(root, "Target"));
		B.Set(s, "worksFor", T(root, "WorksFor"));
		B.Set(s, "factionSprite", B.Image("Faction", root));
		return s.gameObject;
	}

	static GameObject UndercoverResult()
	{
		var s = NewScreen("UndercoverResultScreen", typeof(UndercoverResultScreen), gm.eventWaitingScreen);
		B.Set(s, "instructions", T(s.transform, "Instructions"));
		B.Set(s, "factionSprite", Side(s.transform, true));
		return s.gameObject;
	}

	/// <summary>The side's sprite (PlayerFactionSprite) of the active player, or of the target as it appears.</summary>
	static GameObject Side(Transform parent, bool target)
	{
		var image = B.Image("Side", parent).gameObject;
		var f = image.AddComponent<PlayerFactionSprite>();
		var field = typeof(PlayerFactionSprite).GetField("target", BindingFlags.NonPublic | BindingFlags.Instance);
		field.SetValue(f, Enum.ToObject(field.FieldType, target ? 1 : 0));
		B.Set(f, "showApparentFaction", target);
		return image;
	}
}
