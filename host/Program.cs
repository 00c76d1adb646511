// The console around the game: arguments, keys from the terminal (or each character read from a
// non-terminal stdin) to the engine stand-in's input, the screen grid redrawn when it changes, and
// a real-time frame loop (~30 fps) until Application.Quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

public static class Program
{
	static readonly ConcurrentQueue<(ConsoleKeyInfo key, double time)> keys = new ConcurrentQueue<(ConsoleKeyInfo, double)>();
	static readonly ConcurrentQueue<(char c, double time)> chars = new ConcurrentQueue<(char, double)>();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double lastEscape = -1;
	static bool escapeHeld;
	static string pending = string.Empty;
	static double pendingTime;

	public static int Main(string[] args)
	{
		string data = Path.Combine(Directory.GetCurrentDirectory(), "data"), platform = "free";
		bool ok = args.Length % 2 == 0;
		for (int i = 0; ok && i < args.Length; i += 2)
		{
			if (args[i] == "--data") data = args[i + 1];
			else if (args[i] == "--platform") platform = args[i + 1];
			else ok = false;
		}
		if (!ok || Array.IndexOf(new[] { "free", "steam", "gamejolt", "kongregate" }, platform) < 0)
		{
			Console.Error.WriteLine("usage: Host [--data DIR] [--platform free|steam|gamejolt|kongregate]");
			return 2;
		}

		Game.Boot(data, platform);

		bool terminal = !Console.IsInputRedirected;
		new Thread(() => { while (true) { if (terminal) keys.Enqueue((Console.ReadKey(true), Now)); else { int c = Console.In.Read(); if (c < 0) return; chars.Enqueue(((char)c, Now)); } } }) { IsBackground = true }.Start();
		if (!Console.IsOutputRedirected) Console.Write("\x1b[2J\x1b[?25l");

		string shown = null;
		double last = Now, lastDraw = -1;
		while (!Engine.QuitRequested)
		{
			double now = Now;
			if (terminal) PumpTerminal(); else PumpChars(now);
			if (escapeHeld && now - lastEscape > 0.15) { Input.SetHeld(KeyCode.Escape, false); escapeHeld = false; }
			Engine.Step((float)(now - last));
			last = now;
			string screen = Engine.ScreenText();
			// A terminal is redrawn in place; piped output gets the changed screen at most 4 times a second.
			if (screen != shown && (!Console.IsOutputRedirected || now - lastDraw >= 0.25))
			{
				shown = screen;
				lastDraw = now;
				if (Console.IsOutputRedirected) Console.WriteLine(screen + "\n" + new string('-', 40));
				else Console.Write("\x1b[H" + screen.Replace("\n", "\x1b[K\n") + "\x1b[K\n");
			}
			int sleep = 33 - (int)((Now - now) * 1000);
			if (sleep > 0) Thread.Sleep(sleep);
		}
		if (Console.IsOutputRedirected) Console.WriteLine(Engine.ScreenText());
		else Console.Write("\x1b[?25h\n");
		Environment.Exit(0);
		return 0;
	}

	static double Now { get { return clock.Elapsed.TotalSeconds; } }

	static void PumpTerminal()
	{
		while (keys.TryDequeue(out var k))
		{
			if (k.key.Key == ConsoleKey.Escape) Escape(k.time);
			else if (k.key.Key == ConsoleKey.F12) Input.QueueKey(KeyCode.F12);
			else if (k.key.Key == ConsoleKey.P && (k.key.Modifiers & ConsoleModifiers.Control) != 0) Input.QueueKey(KeyCode.Pause);
			else if (k.key.Key == ConsoleKey.Enter) Input.QueueText("\n");
			else if (k.key.Key == ConsoleKey.Tab) Input.QueueText("\t");
			else if (k.key.Key == ConsoleKey.Backspace) Input.QueueText("\b");
			else if (k.key.KeyChar != '\0' && !char.IsControl(k.key.KeyChar)) Input.QueueText(k.key.KeyChar.ToString());
		}
	}

	// Each character is a key press; ESC [ 2 4 ~ is F12, Ctrl+P (0x10) is Pause, CR, LF and CR LF are Return.
	static void PumpChars(double now)
	{
		while (chars.TryDequeue(out var c)) { pending += c.c; pendingTime = c.time; }
		while (pending.Length > 0)
		{
			char c = pending[0];
			if (c == '\x1b' && pending.Length == 1 && now - pendingTime < 0.05) return;
			if (c == '\x1b' && pending.Length > 1 && pending[1] == '[')
			{
				int end = pending.IndexOfAny("~ABCDHF".ToCharArray(), 2);
				if (end < 0) return;
				if (pending.Substring(0, end + 1) == "\x1b[24~") Input.QueueKey(KeyCode.F12);
				pending = pending.Substring(end + 1);
				continue;
			}
			pending = pending.Substring(1);
			if (c == '\x1b') Escape(pendingTime);
			else if (c == '\x10') Input.QueueKey(KeyCode.Pause);
			else if (c == '\r' || c == '\n') { Input.QueueText("\n"); if (c == '\r' && pending.StartsWith("\n")) pending = pending.Substring(1); }
			else if (c == '\b' || c == '\x7f') Input.QueueText("\b");
			else if (c == '\t' || !char.IsControl(c)) Input.QueueText(c.ToString());
		}
	}

	// A lone Escape is a tap; an Escape that repeats within 0.6 s is held until its repeats stop.
	static void Escape(double time)
	{
		if (time - lastEscape < 0.6) { if (!escapeHeld) Input.SetHeld(KeyCode.Escape, true); escapeHeld = true; }
		else Input.QueueText("\x1b");
		lastEscape = time;
	}
}
