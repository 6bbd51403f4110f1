// Shared test helpers: a fresh data folder and engine for each test, frame stepping, and the server stand-in.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using HDModel;
using UnityEngine;
using WELRIRIO;

public abstract class GameTest : IDisposable
{
	protected readonly string DataDir;

	protected GameTest()
	{
		DataDir = Path.Combine(Path.GetTempPath(), "cathome-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		EnginePlayer.DataPath = DataDir;
		EnginePlayer.Language = SystemLanguage.English;
		EnginePlayer.AdSeconds = 6f;
		EnginePlayer.AdsFail = false;
		EnginePlayer.ResetAll();
		StatusHolder<SaveData>.RemoveInstance();
		LoginCache.UID = -1;
		LoginCache.IsLoginSucceeded = false;
		SingleTone<LoginCache>.Instance.TimeFromLogin = null;
		SingleTone<LoginGooglePlay>.Instance.LoginSucceeded = false;
		EnginePlayer.LocalUserId = "local-player";
		// a dialog left open by an earlier test: its stack is static, as a new process would have it empty
		((System.Collections.IList)typeof(scDialog).GetField("DialogStacks", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null)).Clear();
	}

	public virtual void Dispose()
	{
		EnginePlayer.ResetAll();
		try { Directory.Delete(DataDir, true); } catch (Exception) { }
	}

	/// Runs n frames of game time dt each.
	protected static void Frames(int n, float dt = 1f / 30f)
	{
		for (int i = 0; i < n; ++i) EnginePlayer.Step(dt);
	}

	/// Runs frames until the condition holds; fails after the real-time limit.
	protected static void RunUntil(Func<bool> done, double realSeconds = 20, float dt = 1f / 30f)
	{
		var sw = Stopwatch.StartNew();
		while (!done()) {
			if (sw.Elapsed.TotalSeconds > realSeconds) throw new TimeoutException("condition not reached");
			EnginePlayer.Step(dt);
			Thread.Sleep(1);
		}
	}

	// Loads the first scene; GameInitializer goes on to "pre_start" only once per process, so later starts go there directly.
	protected static void StartGame()
	{
		Scenes.RegisterAll();
		EnginePlayer.LoadScene("Init");
		Frames(1);
		if (EnginePlayer.ActiveScene == "Init")
			EnginePlayer.LoadScene("pre_start");
		RunUntil(() => scGameManager.Instance != null && scGameManager.Instance.Initialized && !scNetworkLoading.Instance.IsLoading);
	}

	// A new process on the same data folder.
	protected static void Restart()
	{
		EnginePlayer.ResetAll();
		StatusHolder<SaveData>.RemoveInstance();
		LoginCache.IsLoginSucceeded = false;
		SingleTone<LoginCache>.Instance.TimeFromLogin = null;
		StartGame();
	}

	protected static System.Collections.Generic.List<int> Board()
	{
		return scPuzzleMain.Instance.ListPuzzleItems.ConvertAll(c => c.Number);
	}

	protected static GameObject Active(string name)
	{
		foreach (GameObject go in EnginePlayer.SceneObjects())
			if (go.name == name && go.activeInHierarchy)
				return go;
		return null;
	}

	/// A tap on the active object of that name, as the player's; then a few frames.
	protected static void Tap(string name, int frames = 5)
	{
		GameObject go = Active(name);
		if (go == null) throw new InvalidOperationException(name + " is not on the screen");
		EnginePlayer.Tap(go);
		Frames(frames);
	}

	/// The text of the active label of that name.
	protected static string Text(string name) { return Active(name).GetComponent<UILabel>().text; }

	/// Starts the tables and the save as scConnect_main does, without the scenes.
	protected static void LoadTablesAndSave()
	{
		if (DataManagerBase.Instance == null) {
			var go = new GameObject("DataManager");
			UnityEngine.Object.DontDestroyOnLoad(go);
			go.AddComponent<DataManager>();
		}
		RunUntil(() => DataManagerBase.Instance.IsLoadCompleted && DataManagerBase.Instance.SaveDataLoaded);
		RefTable.InitCacheValues();
	}
}

/// The server stand-in (stubs/GameServer) as a process on a free loopback port; the game's URLs point at it.
public sealed class ServerFixture : IDisposable
{
	public readonly string Root;
	readonly Process process;
	readonly System.Text.StringBuilder output = new System.Text.StringBuilder();

	public ServerFixture() : this("") { }

	/// The stand-in started with more arguments (e.g. "--blocked UUID").
	internal ServerFixture(string args)
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		Root = "http://127.0.0.1:" + port + "/";
		var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "GameServer.dll") + " " + port + " " + args) {
			RedirectStandardOutput = true, UseShellExecute = false };
		process = Process.Start(psi);
		var ready = new ManualResetEventSlim();
		process.OutputDataReceived += (s, e) => {
			if (e.Data == null) return;
			lock (output) output.AppendLine(e.Data);
			if (e.Data.StartsWith("listening")) ready.Set();
		};
		process.BeginOutputReadLine();
		if (!ready.Wait(20000)) throw new TimeoutException("server stand-in did not start");
		PointGameAt(Root);
	}

	public static void PointGameAt(string root)
	{
		Defines.URLServer = root + "game/";
		Defines.URL_IAPServer = root + "iap/";
		Slack.WebhookURL = root + "slack/";
	}

	/// What the server printed so far.
	public string Output { get { lock (output) return output.ToString(); } }

	public void Dispose()
	{
		try { process.Kill(); process.WaitForExit(5000); } catch (Exception) { }
	}
}
