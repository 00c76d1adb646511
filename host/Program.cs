// The console around the game: arguments, each character read from stdin (a terminal is switched to
// unbuffered input with mouse reports) to the engine stand-in's input, the screen grid redrawn when
// it changes, and a real-time frame loop (~30 fps) until Application.Quit.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using UnityEngine;

public static class Program
{
	static readonly ConcurrentQueue<(char c, double time)> chars = new ConcurrentQueue<(char, double)>();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double lastEscape = -1;
	static bool escapeHeld;
	static string pending = string.Empty;
	static double pendingTime;

	public static int Main(string[] args)
	{
		string data = Engine.DataPath, platform = "free";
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

		// A terminal sends each key at once, without echo, and reports left clicks as ESC [ < 0 ; col ; row M.
		bool terminal = !Console.IsInputRedirected;
		if (terminal) Stty("-icanon -echo min 1");
		TextReader stdin = new StreamReader(new FileStream(new SafeFileHandle((IntPtr)0, false), FileAccess.Read, 1));

		Game.Boot(data, platform);
		new Thread(() => { while (true) { int c = stdin.Read(); if (c < 0) return; chars.Enqueue(((char)c, Now)); } }) { IsBackground = true }.Start();
		if (!Console.IsOutputRedirected) Console.Write("\x1b[2J\x1b[?25l" + (terminal ? "\x1b[?1000h\x1b[?1006h" : ""));

		string shown = null;
		double last = Now, lastDraw = -1;
		while (!Engine.QuitRequested)
		{
			double now = Now;
			PumpChars(now);
			if (escapeHeld && now - lastEscape > 0.15) { Input.SetHeld(KeyCode.Escape, false); escapeHeld = false; }
			Engine.Step((float)(now - last));
			last = now;
			// A terminal is redrawn in place; piped output gets the changed screen at most 4 times a second.
			string screen = Console.IsOutputRedirected && now - lastDraw < 0.25 ? shown : Engine.ScreenText();
			if (screen != shown)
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
		else Console.Write("\x1b[?1000l\x1b[?1006l\x1b[?25h\n");
		if (terminal) Stty("sane");
		Environment.Exit(0);
		return 0;
	}

	static double Now { get { return clock.Elapsed.TotalSeconds; } }

	static void Stty(string settings)
	{
		try { Process.Start(new ProcessStartInfo("sh", "-c \"stty " + settings + " < /dev/tty\"") { UseShellExecute = false })?.WaitForExit(); }
		catch (Exception) { }
	}

	// Each character is a key press; ESC [ 2 4 ~ is F12, ESC [ < 0 ; col ; row M a left click on that
	// cell of the screen grid, Ctrl+P (0x10) is Pause, CR, LF and CR LF are Return.
	static void PumpChars(double now)
	{
		while (chars.TryDequeue(out var c)) { pending += c.c; pendingTime = c.time; }
		while (pending.Length > 0)
		{
			char c = pending[0];
			if (c == '\x1b' && pending.Length == 1 && now - pendingTime < 0.05) return;
			if (c == '\x1b' && pending.Length > 1 && pending[1] == '[')
			{
				int end = pending.IndexOfAny("~ABCDHFMm".ToCharArray(), 2);
				if (end < 0) return;
				string[] click = pending.Substring(2, end - 2).Split(';');
				if (pending.Substring(0, end + 1) == "\x1b[24~") Input.QueueKey(KeyCode.F12);
				else if (click[0] == "<0" && click.Length == 3 && pending[end] == 'M')
					Input.QueueClick(new Vector3((int.Parse(click[1]) - 0.5f) * 0.6f * 16f, Screen.height - (int.Parse(click[2]) - 0.5f) * 1.2f * 16f, 0));
				pending = pending.Substring(end + 1);
				continue;
			}
			pending = pending.Substring(1);
			if (c == '\x1b') Escape(pendingTime);
			else if (c == '\x10') Input.QueueKey(KeyCode.Pause);
			else if (c == '\r' || c == '\n') { Input.QueueText("\n"); if (c == '\r' && pending.StartsWith("\n")) pending = pending.Substring(1); }
			else Input.QueueText(c == '\x7f' ? "\b" : c.ToString());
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
