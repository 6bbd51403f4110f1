// The console player: does the Unity player's part for the game (frames in real time, input, quitting)
// and prints what is on the screen instead of drawing it. No game logic lives here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;
using WELRIRIO;

static class Program
{
	const string Usage =
		"usage: dotnet run --project host -- --server http://127.0.0.1:PORT/ [--data DIR] [--language NAME]\n" +
		"commands: click NAME | swipe left|right|up|down [NAME] | key escape |\n" +
		"          type NAME TEXT | wait SECONDS | screen | quit";

	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double lastFrame;
	static readonly BlockingCollection<string> input = new BlockingCollection<string>();
	static readonly ScreenPrinter screen = new ScreenPrinter();

	static int Main(string[] args)
	{
		string server = null, data = null, language = null;
		for (int i = 0; i < args.Length; i++) {
			string next = i + 1 < args.Length ? args[i + 1] : null;
			switch (args[i]) {
				case "--server": server = next; i++; break;
				case "--data": data = next; i++; break;
				case "--language": language = next; i++; break;
				default: Console.Error.WriteLine(Usage); return 2;
			}
		}
		if (server == null) {
			Console.Error.WriteLine(Usage);
			return 2;
		}
		if (!server.EndsWith("/"))
			server += "/";
		Defines.URLServer = server + "game/";
		Defines.URL_IAPServer = server + "iap/";
		HDModel.Slack.WebhookURL = server + "slack/";
		EnginePlayer.DataPath = data;
		if (language != null) {
			SystemLanguage lang;
			if (!Enum.TryParse(language, true, out lang)) {
				Console.Error.WriteLine("unknown language " + language + " (Unity's SystemLanguage names, e.g. English, Korean, Japanese)");
				return 2;
			}
			EnginePlayer.Language = lang;
		}

		var reader = new Thread(() => {
			string line;
			while ((line = Console.In.ReadLine()) != null)
				input.Add(line);
			input.CompleteAdding();
		});
		reader.IsBackground = true;
		reader.Start();

		Scenes.RegisterAll();
		EnginePlayer.LoadScene("Init");
		lastFrame = clock.Elapsed.TotalSeconds;

		while (!EnginePlayer.QuitRequested) {
			string line;
			if (!input.TryTake(out line)) {
				if (input.IsCompleted)
					break;
				Frame();
				continue;
			}
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			if (Console.IsInputRedirected)
				Console.WriteLine("> " + line);
			if (!Run(line))
				break;
			screen.PrintChanges();
		}

		// what Unity sends before the process ends
		foreach (GameObject go in EnginePlayer.SceneObjects())
			go.SendMessage("OnApplicationQuit");
		Console.WriteLine(EnginePlayer.QuitRequested ? "[quit] the game quit" : "[quit]");
		return 0;
	}

	// ---- frames

	// One frame at Application.targetFrameRate; deltaTime is the real gap, capped at 1/3 s like Unity.
	static void Frame()
	{
		int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 30;
		double wait = lastFrame + 1.0 / fps - clock.Elapsed.TotalSeconds;
		if (wait > 0)
			Thread.Sleep(TimeSpan.FromSeconds(wait));
		double now = clock.Elapsed.TotalSeconds;
		float dt = (float)Math.Min(now - lastFrame, 1.0 / 3.0);
		lastFrame = now;
		EnginePlayer.Step(dt);
		screen.PrintEvents();
	}

	static void RunFor(double seconds)
	{
		double end = clock.Elapsed.TotalSeconds + seconds;
		do Frame(); while (clock.Elapsed.TotalSeconds < end && !EnginePlayer.QuitRequested);
	}

	// ---- commands

	static bool Run(string line)
	{
		string[] w = line.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
		string cmd = w[0].ToLowerInvariant();
		string arg = w.Length > 1 ? w[1] : null;
		switch (cmd) {
			case "quit":
				return false;
			case "screen":
				screen.PrintAll();
				return true;
			case "wait": {
				double s;
				if (arg == null || !double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out s))
					break;
				RunFor(s);
				return true;
			}
			case "click":
				if (arg == null)
					break;
				Click(line.Substring(5).Trim());
				return true;
			case "swipe":
				if (!Swipe(arg, w.Length > 2 ? w[2].Trim() : "DragArea"))
					break;
				return true;
			case "key":
				if (!Key(arg))
					break;
				return true;
			case "type":
				if (w.Length < 2)
					break;
				Type(arg, w.Length > 2 ? w[2] : "");
				return true;
		}
		Console.WriteLine("[host] ?? " + line + "\n" + Usage);
		return true;
	}

	static GameObject FindActive(string name)
	{
		foreach (GameObject go in EnginePlayer.SceneObjects())
			if (go.name == name && go.activeInHierarchy)
				return go;
		return null;
	}

	// The object's position on the screen (the NGUI convention: 2 world units are the screen's height).
	static Vector3 ScreenPos(GameObject go)
	{
		Vector3 p = go.transform.position;
		return new Vector3(p.x * Screen.height / 2f + Screen.width / 2f, p.y * Screen.height / 2f + Screen.height / 2f, 0f);
	}

	// What covers go from the finger, as NGUI's colliders would: the loading overlay, or a dialog that go is not on.
	static string Cover(GameObject go)
	{
		if (scNetworkLoading.HasInstance && scNetworkLoading.Instance.IsLoading)
			return "the loading";
		if (scDialog.isDialogAlive && go.GetComponentInParent<scDialog>() == null)
			return "the dialog";
		return null;
	}

	// A tap: the finger goes down on the object, NGUI delivers press, release and click, the finger goes up.
	static void Click(string name)
	{
		GameObject go = FindActive(name);
		if (go == null) {
			Console.WriteLine("[host] nothing called " + name + " is on the screen");
			return;
		}
		string cover = Cover(go);
		if (cover != null) {
			Console.WriteLine("[host] " + cover + " covers " + name);
			return;
		}
		Vector3 pos = ScreenPos(go);
		EnginePlayer.SetMouse(pos, true);
		Frame();
		EnginePlayer.Tap(go);
		Frame();
		EnginePlayer.SetMouse(pos, false);
		RunFor(0.3);
	}

	// A swipe across the object called name (the board's drag area, the field...): press, drag over a few frames,
	// release (NGUI's onPress / onRelease on it).
	static bool Swipe(string dir, string name)
	{
		Vector3 d;
		switch (dir == null ? "" : dir.ToLowerInvariant()) {
			case "left": d = new Vector3(-1f, 0f, 0f); break;
			case "right": d = new Vector3(1f, 0f, 0f); break;
			case "up": d = new Vector3(0f, 1f, 0f); break;
			case "down": d = new Vector3(0f, -1f, 0f); break;
			default: return false;
		}
		GameObject area = FindActive(name);
		if (area == null) {
			Console.WriteLine("[host] nothing called " + name + " is on the screen");
			return true;
		}
		string cover = Cover(area);
		if (cover != null) {
			Console.WriteLine("[host] " + cover + " covers " + name);
			return true;
		}
		UIEventTrigger[] triggers = area.GetComponents<UIEventTrigger>();
		Vector3 start = ScreenPos(area);
		EnginePlayer.SetMouse(start, true);
		Frame();
		foreach (UIEventTrigger t in triggers) EventDelegate.Execute(t.onPress);
		const int steps = 4;
		for (int i = 1; i <= steps; i++) {
			EnginePlayer.SetMouse(start + d * (200f * i / steps), true);
			Frame();
		}
		EnginePlayer.SetMouse(start + d * 200f, false);
		Frame();
		foreach (UIEventTrigger t in triggers) EventDelegate.Execute(t.onRelease);
		RunFor(0.5);
		return true;
	}

	static bool Key(string name)
	{
		if (name == null || name.ToLowerInvariant() != "escape")   // the phone's back button; no other key reaches the game
			return false;
		EnginePlayer.PressKey(KeyCode.Escape);
		RunFor(0.3);
		return true;
	}

	// Typing into an input field: the text of the label the field edits.
	static void Type(string name, string text)
	{
		GameObject go = FindActive(name);
		UILabel label = go != null ? go.GetComponent<UILabel>() : null;
		if (label == null) {
			Console.WriteLine("[host] no input called " + name + " is on the screen");
			return;
		}
		label.text = text;
		RunFor(0.1);
	}
}

// Prints the screen: scene changes, the loading overlay and dialogs as they happen; labels and the board
// after each command (only what changed), or all of it for `screen`.
class ScreenPrinter
{
	string scene;
	bool loading;
	string dialog = "";
	string board = "";
	Dictionary<int, KeyValuePair<string, string>> labels = new Dictionary<int, KeyValuePair<string, string>>();

	public void PrintEvents()
	{
		if (EnginePlayer.ActiveScene != scene) {
			scene = EnginePlayer.ActiveScene;
			Console.WriteLine("[scene] " + scene);
		}
		bool l = scNetworkLoading.HasInstance && scNetworkLoading.Instance.IsLoading;
		if (l != loading) {
			loading = l;
			Console.WriteLine(l ? "[loading] ..." : "[loading] done");
			if (!l)
				PrintChanges();   // the screen under the overlay shows now
		}
		string d = Dialog();
		if (d != dialog) {
			dialog = d;
			Console.WriteLine(d.Length > 0 ? "[dialog] " + d : "[dialog] closed");
		}
	}

	public void PrintChanges()
	{
		var now = Labels();
		foreach (var kv in now) {
			KeyValuePair<string, string> old;
			if (!labels.TryGetValue(kv.Key, out old) || old.Value != kv.Value.Value)
				Console.WriteLine("[label] " + kv.Value.Key + ": " + kv.Value.Value);
		}
		foreach (var kv in labels)
			if (!now.ContainsKey(kv.Key))
				Console.WriteLine("[label] " + kv.Value.Key + " is gone");
		labels = now;
		string b = Board();
		if (b != board) {
			board = b;
			if (b.Length > 0)
				Console.Write("[board]\n" + b);
		}
	}

	public void PrintAll()
	{
		var now = Labels();
		Console.WriteLine("== " + EnginePlayer.ActiveScene + (loading ? " (loading)" : "") + " ==");
		foreach (var kv in now)
			Console.WriteLine("[label] " + kv.Value.Key + ": " + kv.Value.Value);
		labels = now;
		board = Board();
		if (board.Length > 0)
			Console.Write("[board]\n" + board);
		var taps = new List<string>();
		foreach (GameObject go in EnginePlayer.SceneObjects())
			if (go.activeInHierarchy && (go.GetComponent<UIButton>() != null || go.GetComponent<UIEventTrigger>() != null) && !taps.Contains(go.name))
				taps.Add(go.name);
		Console.WriteLine("[tap] " + string.Join(" ", taps));
		if (dialog.Length > 0)
			Console.WriteLine("[dialog] " + dialog);
		if (scMessageNoty.Instance != null && scMessageNoty.Instance.IsShowing)
			Console.WriteLine("[message] " + scMessageNoty.Instance.Message);
	}

	// the label's text without markup, its lines joined by " / "
	static string Plain(UILabel l)
	{
		var lines = new List<string>();
		foreach (string s in l.plainText.Split('\n'))
			if (s.Trim().Length > 0)
				lines.Add(s.Trim());
		return string.Join(" / ", lines);
	}

	// the active labels outside the dialog, by object: name -> text
	static Dictionary<int, KeyValuePair<string, string>> Labels()
	{
		var d = new Dictionary<int, KeyValuePair<string, string>>();
		foreach (GameObject go in EnginePlayer.SceneObjects()) {
			if (!go.activeInHierarchy || go.GetComponentInParent<scDialog>() != null)
				continue;
			UILabel l = go.GetComponent<UILabel>();
			if (l != null && l.enabled)
				d[go.GetInstanceID()] = new KeyValuePair<string, string>(go.name, Plain(l));
		}
		return d;
	}

	// the open dialog: its texts, then its buttons as "NAME (caption)"
	static string Dialog()
	{
		var texts = new List<string>();
		var buttons = new List<string>();
		foreach (scDialog dlg in UnityEngine.Object.FindObjectsOfType<scDialog>()) {
			foreach (UILabel l in dlg.GetComponentsInChildren<UILabel>()) {
				if (!l.enabled)
					continue;
				Transform p = l.transform.parent;
				if (p != null && p.GetComponent<UIButton>() != null)
					buttons.Add(p.name + " (" + Plain(l) + ")");
				else if (Plain(l).Length > 0)
					texts.Add(Plain(l));
			}
		}
		if (texts.Count == 0 && buttons.Count == 0)
			return "";
		return string.Join(" | ", texts) + (buttons.Count > 0 ? "  [" + string.Join(", ", buttons) + "]" : "");
	}

	// the 2048 board: the numbers that the cells' block sprites show ("block<n>"), "." for an empty cell
	static string Board()
	{
		var cells = new GameObject[16];
		foreach (GameObject go in EnginePlayer.SceneObjects()) {
			int i;
			if (go.activeInHierarchy && go.name.StartsWith("Cell") && int.TryParse(go.name.Substring(4), out i) && i >= 0 && i < 16)
				cells[i] = go;
		}
		var sb = new StringBuilder();
		for (int i = 0; i < 16; i++) {
			if (cells[i] == null)
				return "";
			Transform block = cells[i].transform.Find("Block");
			UISprite spr = block != null ? block.GetComponent<UISprite>() : null;
			string n = spr != null && block.gameObject.activeSelf && spr.spriteName.StartsWith("block") ? spr.spriteName.Substring(5) : ".";
			sb.Append(n.PadLeft(6));
			if (i % 4 == 3)
				sb.Append('\n');
		}
		return sb.ToString();
	}
}
