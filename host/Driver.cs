// The host's frame loop and input: runs the scenes frame by frame and turns typed lines into a finger's
// taps, holds, typing and keys, then prints what changed on screen (see DESIGN.md "The host").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Driver
{
	public static float FrameTime = 1f / 30;
	/// <summary>What the start printed: the loading scene, then the start screen.</summary>
	public string Output;

	readonly StringBuilder log = new StringBuilder();
	readonly List<string> errors = new List<string>();
	List<string> lastTexts = new List<string>();
	HashSet<string> lastPopups = new HashSet<string>();
	string lastScreen;
	bool lastBlocked;
	int seenEvents, seenUrls;

	public Driver(int seed = 1, string dataDir = null)
	{
		PlayerLoop.Reset();
		ResetStatics();
		UnityEngine.Random.InitState(seed);
		Application.persistentDataPath = dataDir ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".partygame-data");
		Directory.CreateDirectory(Application.persistentDataPath);
		// (Reset dropped the earlier driver's listener.)
		Application.logMessageReceived += OnLog;
		seenEvents = Analytics.events.Count;
		seenUrls = Application.openedURLs.Count;
		Scenes.Register();
		SceneManager.LoadScene("LoadingScene");
		Frames(0.4f);
		log.Append("scene: LoadingScene\n");
		string loading = Report();
		for (int i = 0; i < 600 && (GameManager.Singleton == null || GameManager.Singleton.activeScreen == null); i++)
			Frames(FrameTime);
		log.Append("scene: MainScene\n");
		Frames(0.5f);
		Output = loading + Report();
	}

	/// <summary>A new process starts with the game's static state empty (the engine's is cleared by PlayerLoop.Reset,
	/// but for the listener's volume).</summary>
	static void ResetStatics()
	{
		GameManager.Singleton = null;
		foreach (var f in new[] { "storeController", "storeExtensionProvider" })
			typeof(Purchaser).GetField(f, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(GameManagerRTL).GetField("OnLanguageChanged", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		UnityEngine.Purchasing.UnityPurchasing.ResetForTest();
		AudioListener.volume = 1;
	}

	void OnLog(string condition, string stack, LogType type)
	{
		if (type == LogType.Error || type == LogType.Exception)
			errors.Add(condition);
	}

	public string ScreenName
	{
		get
		{
			var gm = GameManager.Singleton;
			return gm == null || gm.activeScreen == null ? null : Clean(gm.activeScreen.name);
		}
	}

	static string Clean(string name)
	{
		return name.Replace("(Clone)", "").Trim();
	}

	/// <summary>Runs frames of FrameTime for the given seconds (at least one frame).</summary>
	public void Frames(float seconds)
	{
		int n = Math.Max(1, (int)Math.Round(seconds / FrameTime));
		for (int i = 0; i < n; i++)
		{
			try { PlayerLoop.RunFrame(FrameTime); }
			catch (Exception e) { errors.Add(e.GetType().Name + ": " + e.Message); }
		}
	}

	/// <summary>Performs one typed line, runs frames and returns what changed.</summary>
	public string Do(string line)
	{
		var words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";
		string cmd = words[0].ToLowerInvariant();
		var rest = words.Skip(1).ToList();
		string refused = null;
		try
		{
			switch (cmd)
			{
				case "tap": refused = Tap(rest, false); break;
				case "hold": refused = Tap(rest, true); break;
				case "next": refused = Next(); break;
				case "type": refused = Type(string.Join(" ", rest)); break;
				case "key":
					KeyCode key;
					if (rest.Count == 0 || !Enum.TryParse(rest[0], true, out key))
						refused = "unknown key";
					else
						Input.PressKey(key);
					break;
				case "button":
					if (rest.Count == 0) refused = "which button?";
					else Input.PressButton(rest[0]);
					break;
				case "wait":
					Frames(rest.Count > 0 ? Number(rest[0], 1) : 1);
					break;
				case "show": return Show(string.Join(" ", rest));
				default:
					return "unknown command: " + cmd + " (tap, hold, next, type, key, button, wait, show)\n";
			}
		}
		catch (Exception e) { errors.Add(e.GetType().Name + ": " + e.Message); }
		if (refused != null)
			log.Append("refused: " + refused + "\n");
		Frames(0.5f);
		return Report();
	}

	static float Number(string s, float fallback)
	{
		float f;
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : fallback;
	}

	bool Blocked
	{
		get
		{
			var gm = GameManager.Singleton;
			return gm != null && gm.inputBlocker != null && gm.inputBlocker.activeInHierarchy;
		}
	}

	string Tap(List<string> args, bool hold)
	{
		// The last word is n (tap) or the seconds (hold) when it is a number.
		float num = -1;
		if (args.Count > 1 && float.TryParse(args[args.Count - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out num))
			args = args.Take(args.Count - 1).ToList();
		else
			num = -1;
		string label = string.Join(" ", args);
		if (label == "")
			return "tap what?";
		if (Blocked)
			return "input is blocked";
		var found = Find(label);
		int n = hold || num < 1 ? 1 : (int)num;
		if (found.Count < n)
			return found.Count == 0 ? "no \"" + label + "\" on screen" : "only " + found.Count + " \"" + label + "\" on screen";
		var go = found[n - 1].gameObject;
		EventSystem.PointerDown(go);
		Frames(hold ? (num > 0 ? num : 2f) : FrameTime);
		EventSystem.PointerUp(go);
		EventSystem.Click(go);
		return null;
	}

	string Next()
	{
		var button = UnityEngine.Object.FindObjectOfType<ContinueButton>();
		if (button == null || !OnScreen().Contains(button.transform))
			return "the finger button is not on screen";
		if (Blocked)
			return "input is blocked";
		var screen = GameManager.Singleton.activeScreen;
		EventSystem.PointerDown(button.gameObject);
		for (float t = 0; t < 5 && GameManager.Singleton.activeScreen == screen; t += FrameTime)
			Frames(FrameTime);
		EventSystem.PointerUp(button.gameObject);
		return null;
	}

	string Type(string name)
	{
		if (Blocked)
			return "input is blocked";
		var field = OnScreen().Select(t => t.GetComponent<InputField>()).FirstOrDefault(f => f != null && f.text == "");
		if (field == null)
			return "no empty name field on screen";
		// One character a frame, as a keyboard would send them; then the field is left.
		foreach (char c in name)
		{
			field.text = field.text + c;
			Frames(FrameTime);
		}
		field.onEndEdit.Invoke(field.text);
		return null;
	}

	/// <summary>The elements on screen whose text or name is label, outermost first.</summary>
	List<Transform> Find(string label)
	{
		var found = new List<Transform>();
		// An Arabic label is matched as typed and as the right-to-left texts show it, shaped.
		string shown = ArabicSupport.ArabicFixer.Fix(label, true, false);
		foreach (var t in OnScreen())
		{
			string text = TextOf(t)?.Replace("\n", " ").Trim();
			// Roots (screens, canvases) are containers, never a finger's target.
			bool match = t.parent != null && (string.Equals(Clean(t.name), label, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(text, label, StringComparison.OrdinalIgnoreCase) || text == shown);
			if (match && !found.Any(f => Under(t, f)))
				found.Add(t);
		}
		return found;
	}

	static bool Under(Transform t, Transform ancestor)
	{
		for (; t != null; t = t.parent)
			if (t == ancestor)
				return true;
		return false;
	}

	/// <summary>What an element shows: a text, or an input field's content in brackets.</summary>
	static string TextOf(Transform t)
	{
		var field = t.GetComponent<InputField>();
		if (field != null)
			return "[" + field.text + "]";
		var text = t.GetComponent<Text>();
		if (text != null)
			return text.text;
		var tmp = t.GetComponent<TMPro.TextMeshProUGUI>();
		return tmp != null ? tmp.text : null;
	}

	/// <summary>Every element on screen, in hierarchy order, the active screen first. An element is on screen when
	/// it is active, no ancestor's Animator has "In" set false, and it is not inside a closed pull tab (whose
	/// handle stays out).</summary>
	public List<Transform> OnScreen()
	{
		var closed = new Dictionary<Transform, Transform>();
		foreach (var tab in UnityEngine.Object.FindObjectsOfType<PullTab>())
		{
			var target = Build.Get(tab, "target") as RectTransform;
			if (target != null && tab.isUp == (bool)Build.Get(tab, "startsAtMax"))
				closed[target] = tab.transform;
		}
		var roots = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToList();
		var gm = GameManager.Singleton;
		if (gm != null && gm.activeScreen != null && roots.Remove(gm.activeScreen.transform))
			roots.Insert(0, gm.activeScreen.transform);
		var list = new List<Transform>();
		foreach (var r in roots)
			Walk(r, false, null, closed, list);
		return list;
	}

	static void Walk(Transform t, bool veiled, Transform except, Dictionary<Transform, Transform> closed, List<Transform> list)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		if (t == except)
			veiled = false;
		var anim = t.GetComponent<Animator>();
		if (anim != null && anim.IsParameterSet("In") && !anim.GetBool("In"))
			return;
		// Moved far to the side (as VoteScreen hides the list from a defector): off screen.
		if (Mathf.Abs(t.localPosition.x) >= 5000)
			return;
		Transform handle;
		if (closed.TryGetValue(t, out handle))
		{
			veiled = true;
			except = handle == t ? null : handle;
		}
		if (!veiled)
			list.Add(t);
		for (int i = 0; i < t.childCount; i++)
			Walk(t.GetChild(i), veiled, except, closed, list);
	}

	/// <summary>What an element shows: its text, marked " (faded)" on a menu entry the code has faded out (banned or
	/// not owned).</summary>
	static string Shown(Transform t)
	{
		string s = TextOf(t);
		var entry = t.parent != null ? t.parent.GetComponent<SetMenuButton>() : null;
		var image = entry != null ? entry.GetComponent<Image>() : null;
		if (!string.IsNullOrEmpty(s) && image != null && image.color.a < 1)
			s += " (faded)";
		// What a picture or a highlight would tell: a text drawn in the selected material, the sprite an image shows,
		// the side a faction logo turns to.
		var gm = GameManager.Singleton;
		var text = t.GetComponent<Text>();
		if (!string.IsNullOrEmpty(s) && text != null && gm != null && text.material != null && text.material == gm.selectedTextMaterial)
			s += " (selected)";
		var picture = t.GetComponent<Image>();
		if (string.IsNullOrEmpty(s) && picture != null && picture.sprite != null)
			s = "(" + picture.sprite.name + ")";
		var anim = t.GetComponent<Animator>();
		if (anim != null && anim.IsParameterSet("IsRed"))
			s += anim.GetBool("IsRed") ? "(Red)" : "(Blue)";
		return s;
	}

	/// <summary>The texts on screen now (as the elements hold them, without the printed " (faded)").</summary>
	public List<string> Texts()
	{
		return Lines(TextOf);
	}

	/// <summary>The texts on screen, each read by text, one line each.</summary>
	List<string> Lines(Func<Transform, string> text)
	{
		return OnScreen().Select(text).Where(s => !string.IsNullOrEmpty(s)).Select(s => s.Replace("\n", " / ")).ToList();
	}

	/// <summary>The pull tabs that are open and on screen (or whose handle is).</summary>
	List<string> OpenPopups()
	{
		var shown = new HashSet<Transform>(OnScreen());
		var open = new List<string>();
		foreach (var tab in UnityEngine.Object.FindObjectsOfType<PullTab>())
		{
			var target = Build.Get(tab, "target") as RectTransform;
			if (tab.isUp != (bool)Build.Get(tab, "startsAtMax") && (shown.Contains(tab.transform) || (target != null && shown.Contains(target))))
				open.Add(Clean((target != null ? target : tab.transform).name));
		}
		return open;
	}

	string Show(string label)
	{
		var sb = new StringBuilder();
		sb.Append("screen: " + ScreenName + "\n");
		if (label == "")
		{
			foreach (var s in Lines(Shown))
				sb.Append("  " + s + "\n");
			foreach (var p in OpenPopups())
				sb.Append("popup: " + p + "\n");
			return sb.ToString();
		}
		var found = Find(label);
		if (found.Count == 0)
			sb.Append("no \"" + label + "\" on screen\n");
		var shown = OnScreen();
		foreach (var f in found)
		{
			sb.Append(Clean(f.name) + ":\n");
			foreach (var t in shown.Where(t => Under(t, f)))
			{
				string s = Shown(t);
				if (!string.IsNullOrEmpty(s))
					sb.Append("  " + s.Replace("\n", " / ") + "\n");
			}
		}
		return sb.ToString();
	}

	/// <summary>Prints what changed since the last report and returns it.</summary>
	string Report()
	{
		string screen = ScreenName;
		if (screen != null && screen != lastScreen)
			log.Append("screen: " + screen + "\n");
		lastScreen = screen;
		var texts = Lines(Shown);
		var old = new List<string>(lastTexts);
		foreach (var s in texts)
			if (!old.Remove(s))
				log.Append("+ " + s + "\n");
		lastTexts = texts;
		var popups = OpenPopups();
		foreach (var p in popups)
			if (!lastPopups.Contains(p))
				log.Append("popup: " + p + "\n");
		foreach (var p in lastPopups)
			if (!popups.Contains(p))
				log.Append("popup closed: " + p + "\n");
		lastPopups = new HashSet<string>(popups);
		bool blocked = Blocked;
		if (blocked != lastBlocked)
			log.Append(blocked ? "input blocked\n" : "input unblocked\n");
		lastBlocked = blocked;
		for (; seenEvents < Analytics.events.Count; seenEvents++)
			log.Append("analytics: " + Analytics.events[seenEvents] + "\n");
		for (; seenUrls < Application.openedURLs.Count; seenUrls++)
			log.Append("url: " + Application.openedURLs[seenUrls] + "\n");
		foreach (var e in errors)
			log.Append("error: " + e + "\n");
		errors.Clear();
		string s2 = log.ToString();
		log.Clear();
		return s2;
	}
}
