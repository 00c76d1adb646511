// The tests' hands and eyes: one booted game per test process (the game keeps static state), keys
// and clicks through the engine stand-in's input, its clock stepped in fixed frames, the screen grid
// read back; and the start run as a child process for what needs a process of its own.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<Booted> { }

public class Booted : IDisposable
{
	public static readonly string Data = Path.Combine(Path.GetTempPath(), "typing-tests-" + Guid.NewGuid().ToString("N"));

	public Booted()
	{
		Game.Boot(Data, "free");
		Play.Until(() => Play.Screen.Contains("Main menu"), 15, 0.1f);
	}

	public void Dispose()
	{
		Directory.Delete(Data, true);
	}
}

public static class Play
{
	public static string Screen { get { return Engine.ScreenText(); } }

	public static string Data(string name) { return Path.Combine(Booted.Data, name); }

	public static void Frames(int count, float dt = 0.05f)
	{
		for (int i = 0; i < count; i++) Engine.Step(dt);
	}

	public static void Seconds(float seconds, float dt = 0.05f) { Frames((int)Math.Ceiling(seconds / dt - 0.001f), dt); }

	// Each character is one key press in one frame; a few frames more let a new page settle.
	public static void Type(string text, float dt = 0.05f, int settle = 12)
	{
		Input.QueueText(text);
		Frames(text.Length + settle, dt);
	}

	// Menu words one after another, each on the page the one before opened.
	public static void Say(params string[] words)
	{
		foreach (string word in words) Type(word);
	}

	// A number typed into an input page over the value it shows, then Return.
	public static void Enter(string value) { Type("\b\b\b\b\b\b" + value + "\n"); }

	public static void Key(KeyCode key, int frames = 12)
	{
		Input.QueueKey(key);
		Frames(frames);
	}

	public static void Escape() { Type("\x1b"); }

	public static bool Until(Func<bool> done, float seconds, float dt = 0.05f)
	{
		for (float t = 0; t <= seconds; t += dt)
		{
			if (done()) return true;
			Engine.Step(dt);
		}
		return done();
	}

	// Spaces on the grid are transparent: a text shows what lies beneath through its spaces.
	public static bool Shows(string screen, string text)
	{
		return Regex.IsMatch(screen, Regex.Escape(text).Replace(@"\ ", "."));
	}

	public static void Sees(string text, float seconds = 3f)
	{
		Assert.True(Until(() => Shows(Screen, text), seconds), "'" + text + "' is not on the screen:\n" + Screen);
	}

	// The rest of the screen row on which label stands.
	public static string Row(string label)
	{
		Match found = Regex.Match(Screen, Regex.Escape(label).Replace(@"\ ", ".") + ".*");
		Assert.True(found.Success, "no row '" + label + "':\n" + Screen);
		return found.Value.Substring(label.Length);
	}

	// The local player's value of a game label: its row at the bottom of the screen (this game's, or
	// a screen a peer printed).
	public static string Mine(string label, string screen = null)
	{
		screen = screen ?? Screen;
		string line = screen.Split('\n').LastOrDefault(l => l.Contains(label));
		Assert.True(line != null, "no row '" + label + "':\n" + screen);
		return Regex.Match(line.Substring(line.IndexOf(label) + label.Length), @"[^\s+]+").Value;
	}

	// On a custom-file page: "next" until the file shows, then "use".
	public static void Use(string file)
	{
		string shown = @"(?m)\s" + Regex.Escape(file) + @"(\s|$)";
		for (int i = 0; i < 10 && !Regex.IsMatch(Screen, shown); i++) Say("next");
		Assert.True(Regex.IsMatch(Screen, shown), "no file '" + file + "':\n" + Screen);
		Say("use");
	}

	// Clicks the middle of a text shown on the screen grid (a cell is 9.6 x 19.2 px, y counts up).
	public static void Click(string text)
	{
		string[] rows = Screen.Split('\n');
		string word = @"(?<=^|\s)" + Regex.Escape(text) + @"(?=\s|$)";
		int row = Array.FindIndex(rows, r => Regex.IsMatch(r, word));
		Assert.True(row >= 0, "'" + text + "' is not on the screen:\n" + Screen);
		int col = Regex.Match(rows[row], word).Index;
		Input.QueueClick(new Vector3((col + text.Length / 2f) * 9.6f, 576f - (row + 0.5f) * 19.2f, 0f));
		Frames(20);
	}

	// Back to the main menu, the way the game's exit entries go there, with the settings a fresh
	// data folder starts with and a slow AI.
	public static void Menu()
	{
		if (UnityEngine.Screen.width != 1024 || UnityEngine.Screen.height != 576) OptionsManager.Instance.SetResolution(1024, 576);
		Loader.LoadDisconnectedLevel();
		Sees("Main menu");
		OptionsManager o = OptionsManager.Instance;
		o.VictoryCondition = VictoryCondition.Timelimit;
		o.TimeLimit = 2;
		o.ScoreLimit = 50;
		o.ComboModifier = ComboModifier.None;
		o.CheckCase = true;
		o.SpeedModifier = 1f;
		o.AISpeed = 0.2f;
		o.AnimatedBackground = false;
		// One change at a time: a new list and a new length range are each worked out in the background.
		if (o.UseCustomDictionary || o.DictionaryId != 0)
		{
			o.DictionaryId = 0;
			o.UseCustomDictionary = false;
			Loaded();
		}
		Lengths(4, 8);
		Frames(12);
	}

	// Word lists are read, and the in-range lists rebuilt, on worker threads; the update check asks
	// the network: both take real time, so frames are stepped at a real pace while waiting.
	public static bool Wait(Func<bool> done, float seconds)
	{
		Stopwatch clock = Stopwatch.StartNew();
		do
		{
			Thread.Sleep(20);
			Engine.Step(0.02f);
		}
		while (!done() && clock.Elapsed.TotalSeconds < seconds);
		return done();
	}

	public static void Loaded()
	{
		DictionaryManager d = DictionaryManager.Instance;
		Assert.True(Wait(() => d.Initialized && !d.Processing && !d.TempListProcessing, 30), "the word list did not load");
	}

	public static void Lengths(int min, int max)
	{
		if (OptionsManager.Instance.WordLengthMin != min)
		{
			OptionsManager.Instance.WordLengthMin = min;
			Loaded();
		}
		if (OptionsManager.Instance.WordLengthMax != max)
		{
			OptionsManager.Instance.WordLengthMax = max;
			Loaded();
		}
	}

	// From the main menu into the single-player lobby.
	public static void Lobby() { Say("single"); Sees("uppercase"); }

	// Lobby settings by the lobby's own pages, then the round starts in the given mode.
	public static void Start(string mode)
	{
		Say("mode", mode, "start");
		Assert.True(Until(() => Loader.IsLevelNameLoaded("Game") && (GameController.Instance.IsGameRunning || Screen.Contains("Draw!")), 10), "no round:\n" + Screen);
	}

	public static GameMode.PlayerStats Me { get { return GameController.GetPlayerStats(0); } }

	// The words the local player may type, as the AI finds its own; each is also on the screen.
	public static List<string> Words()
	{
		List<string> words = WordTargetManager.GetWordTargetsForPlayer(0).Select(w => w.GetWord()).ToList();
		foreach (string word in words) Assert.Contains(word, Screen);
		return words;
	}

	// A word of the round is up for the local player.
	public static bool AnyWord { get { return WordTargetManager.GetWordTargetsForPlayer(0).Any(); } }

	public static string WaitWord(float seconds = 10f)
	{
		Assert.True(Until(() => AnyWord, seconds), "no word:\n" + Screen);
		return Words()[0];
	}

	public static void Over(float seconds)
	{
		Assert.True(Until(() => Regex.IsMatch(Screen, "Victory!|Defeat!|Draw!"), seconds, 0.25f), "no result:\n" + Screen);
		Frames(40);
	}

	public static string Achievements()
	{
		string file = Data("Achievements_0.txt");
		return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
	}

	public static string Option(string key)
	{
		string line = File.ReadAllLines(Data("options.txt")).FirstOrDefault(l => l.StartsWith(key + "="));
		return line == null ? null : line.Substring(key.Length + 1);
	}
}

// The start as a child process: keys written to its standard input (one key per character), the
// screens it prints read from its standard output.
public sealed class Peer : IDisposable
{
	static readonly string HostDll = Path.Combine(AppContext.BaseDirectory, "Host.dll");
	readonly Process process;
	readonly StringBuilder output = new StringBuilder();
	int mark;

	public readonly string Data;
	readonly bool own;

	public Peer(string data = null, string platform = "free")
	{
		Data = data ?? Folder();
		own = Data.StartsWith(Path.Combine(Path.GetTempPath(), "typing-peer-"));
		ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false, WorkingDirectory = Data };
		foreach (string arg in new[] { HostDll, "--data", Data, "--platform", platform }) start.ArgumentList.Add(arg);
		process = Process.Start(start);
		process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (output) output.Append(e.Data).Append('\n'); };
		process.ErrorDataReceived += (s, e) => { };
		process.BeginOutputReadLine();
		process.BeginErrorReadLine();
	}

	// A fresh data folder, removed with the peer that runs in it.
	public static string Folder()
	{
		string folder = Path.Combine(Path.GetTempPath(), "typing-peer-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	public string Output { get { lock (output) return output.ToString(); } }

	// What was printed since the last keys were sent.
	public string Since { get { lock (output) return output.ToString(mark, output.Length - mark); } }

	public void Sees(string text, int seconds = 20)
	{
		Stopwatch clock = Stopwatch.StartNew();
		while (!Play.Shows(Since, text) && clock.Elapsed.TotalSeconds < seconds && !process.HasExited) Thread.Sleep(50);
		Assert.True(Play.Shows(Since, text), "'" + text + "' not shown; last output:\n" + Tail);
	}

	// The last screen printed.
	public string Screen
	{
		get
		{
			string[] screens = Output.Split(new string('-', 40) + "\n");
			return screens.Length > 1 ? screens[screens.Length - 2] : string.Empty;
		}
	}

	string Tail { get { string o = Output; return o.Substring(Math.Max(0, o.Length - 2500)); } }

	public void Keys(string keys)
	{
		lock (output) mark = output.Length;
		process.StandardInput.Write(keys);
		process.StandardInput.Flush();
	}

	// A menu word, then what the page it opens shows.
	public void Say(string word, string shows)
	{
		Keys(word);
		Sees(shows);
		Thread.Sleep(300);
	}

	// A tap, with time for the menu to act on it before the next key (and to tell it from a hold).
	public void Escape()
	{
		Thread.Sleep(700);
		Keys("\x1b");
		Thread.Sleep(700);
	}

	public bool Exited(int seconds)
	{
		return process.WaitForExit(seconds * 1000);
	}

	public int ExitCode { get { return process.ExitCode; } }

	public void Dispose()
	{
		if (!process.HasExited) process.Kill(true);
		process.WaitForExit();
		if (own) Directory.Delete(Data, true);
	}
}
