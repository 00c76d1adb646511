// One short test for each job of the start, played as a player would: typed words,
// Return, Tab, Escape, Pause, F12, clicks; read back from the screen, the data folder or the other
// peer. What needs a process of its own (a fresh start, a restart, a platform, two peers, quitting)
// runs the start as a child process.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

[Collection("game")]
public class JobTests
{
	[Fact]
	public void StartShowsTheIntroThenTheMainMenu()
	{
		// A child process with a fresh data folder is watched from its first printed screen, while
		// the shared game of this test process is already past the intro.
		using (Peer peer = new Peer())
		{
			peer.Sees("duel");
			peer.Sees("Main menu");
			string output = peer.Output;
			// Output holds every screen printed since the start, so comparing first positions
			// checks the order: the intro text must first appear before the main menu heading.
			Assert.True(output.IndexOf("typing") < output.IndexOf("Main menu"));
			// Only the text after the first menu heading is searched, so the match must come from
			// the menu and not from the intro.
			Assert.Contains("single", output.Substring(output.IndexOf("Main menu")));
		}
	}

	[Fact]
	public void MenuWordsRunTypedOrClickedAndAbortGoesBack()
	{
		Play.Menu();
		Play.Say("options");
		Play.Sees("audio");
		// A single abort is enough: Type steps its settle frames, so the options page is already
		// gone when the next assertion reads the screen.
		Play.Escape();
		Assert.DoesNotContain("audio", Play.Screen);
		Play.Sees("Main menu");
		// The same entry is reached by a mouse click at its grid position, so clicked and typed
		// words must open the same page.
		Play.Click("options");
		Play.Sees("audio");
	}

	[Fact]
	public void DisplayAndSoundOptionsShowAndSurviveARestart()
	{
		Play.Menu();
		// The scheme files must be in the data folder before the custom pages list them, so they
		// are written before the options pages open.
		File.WriteAllText(Play.Data("ColorSchemes/night.txt"), "RGBA(0.9, 0.9, 0.9, 1)\nRGBA(0.5, 0.5, 0.5, 1)\nRGBA(0.2, 0.2, 0.2, 1)\nRGBA(0, 0, 0.2, 1)\n");
		File.WriteAllText(Play.Data("PlayerColorSchemes/duo.txt"), "RGBA(0, 1, 0, 1)\nRGBA(1, 0, 1, 1)\n");
		// Black is chosen first, so the later custom choice is a change that the row must show.
		Play.Say("options", "display", "colours", "black");
		Assert.Contains("Black", Play.Row("colours"));
		Play.Say("colours", "custom");
		Play.Use("night");
		Assert.Contains("Custom (night)", Play.Row("colours"));
		Play.Say("players", "blue");
		Assert.Contains("Blue-red", Play.Row("players"));
		Play.Say("players", "custom");
		Play.Use("duo");
		Assert.Contains("Custom (duo)", Play.Row("players"));
		Play.Say("resolution", "next", "apply");
		Assert.Contains("1024x768", Play.Row("resolution"));
		// Each pair is an entry followed by the answer typed on the page it opens.
		Play.Say("fullscreen", "no", "vsync", "no", "shake", "no", "background", "no");
		Assert.Contains("No", Play.Row("background"));
		Play.Escape();
		Play.Say("audio", "effects");
		// "loud" is not a number, so the input page stays open with its prompt, and the real value
		// follows.
		Play.Enter("loud");
		Play.Sees("Percent:");
		Play.Enter("40");
		Assert.Contains("40%", Play.Row("effects"));
		Play.Say("speech");
		Play.Enter("70");
		Play.Say("music", "volume");
		Play.Enter("10");
		Play.Escape();
		Assert.Contains("10%", Play.Row("music"));
		Play.Escape();
		Play.Say("online");
		Play.Sees("no online stats");
		Assert.Equal("False", Play.Option("VSync"));
		Assert.Equal("False", Play.Option("ShakeEffects"));
		// The pattern allows one optional word character between the tab and False in the saved
		// preferences file.
		Assert.Matches("Fullscreen\t\\w?False", File.ReadAllText(Play.Data("PlayerPrefs.txt")));

		// A child process on the same data folder acts as a restart, so everything it shows must
		// come from saved files. Peer deletes only folders named "typing-peer-", so this folder is
		// left in place.
		using (Peer peer = new Peer(Booted.Data))
		{
			peer.Sees("Main menu");
			peer.Say("options", "audio");
			// Say waits for the custom scheme name, and Since then holds the rest of the display
			// page for the checks below.
			peer.Say("display", "Custom (night)");
			Assert.Contains("Custom (duo)", peer.Since);
			Assert.Contains("1024x768", peer.Since);
			peer.Escape();
			peer.Say("audio", "40%");
			Assert.Contains("70%", peer.Since);
			Assert.Contains("10%", peer.Since);
		}
		// Menu does not reset colour schemes, so the shared game is put back on built-in scheme 0
		// for the tests that follow.
		OptionsManager.ApplyDefaultColorScheme(0);
		OptionsManager.ApplyDefaultPlayerColorScheme(0);
	}

	[Fact]
	public void LobbyRulesAreSetByTheLobbyPages()
	{
		Play.Menu();
		Play.Lobby();
		Play.Say("mode", "lines");
		Assert.Contains("Lines", Play.Row("mode"));
		Play.Say("victory", "score");
		Play.Enter("30");
		Play.Say("combo", "strong");
		Assert.Contains("Strong", Play.Row("combo"));
		Play.Say("uppercase", "no");
		Assert.Contains("No", Play.Row("uppercase"));
		// Each length change rebuilds the in-range lists in the background, and Loaded waits for
		// that before the next page is used.
		Play.Say("length", "shortest");
		Play.Enter("5");
		Play.Loaded();
		Play.Say("length", "longest");
		Play.Enter("6");
		Play.Loaded();
		Play.Say("tempo");
		Play.Enter("1.5");
		Assert.Contains("1.5x", Play.Row("tempo"));
		Play.Say("ai");
		Play.Enter("3");
		Assert.Contains("3.0x", Play.Row("ai"));
		Play.Start("lines");
		Play.Sees("/ 30");
		// A lines board has nine fields. Until waits up to 5 s of game time for all of them to be
		// filled.
		Assert.True(Play.Until(() => Play.Words().Count == 9, 5));
		Assert.All(Play.Words(), w => Assert.InRange(w.Length, 5, 6));
	}

	[Fact]
	public void DictionariesDecideWhichWordsCount()
	{
		Play.Menu();
		File.WriteAllText(Play.Data("Dictionaries/tiny.txt"), "cat\ndog\nowl\n");
		// Each round lists the dictionary entry, a word it accepts, and a word it rejects.
		string[][] rounds = { new[] { "british english", "colour", "color" }, new[] { "american english", "color", "colour" }, new[] { "german", "Straße", "street" } };
		foreach (string[] round in rounds)
		{
			Play.Lobby();
			Play.Say("dictionary", round[0]);
			Play.Loaded();
			Assert.DoesNotContain("Checking...", Play.Screen);
			Play.Start("creativity");
			Play.Type(round[2] + "\n" + round[1] + "\n");
			// The rejected word is typed first. The score must equal the accepted word's length,
			// so the rejected word added nothing.
			Assert.Equal(round[1].Length, Play.Me.Score);
			Play.Menu();
		}
		Play.Lobby();
		Play.Say("dictionary", "custom");
		Play.Use("tiny");
		// Every word in tiny is three letters long, below the minimum of 4 that Menu sets, so the
		// lobby warns about it. Loading gets 10 s.
		Play.Sees("Does not contain enough words of this length!", 10);
	}

	[Fact]
	public void ARoundAgainstTheAIInEachModeRunsToItsLimit()
	{
		Play.Menu();
		// Menu sets a slow AI of 0.2, so the speed is raised after Menu and before the lobby.
		OptionsManager.Instance.AISpeed = 1f;
		Play.Lobby();
		Play.Say("victory", "time");
		Play.Enter("1");
		foreach (string mode in new[] { "attention", "creativity", "guess", "lines", "projectiles" })
		{
			Play.Start(mode);
			// With a one-minute limit, Over waits up to 70 s of game time for a result.
			Play.Over(70);
			Play.Sees("(after 1:00 min.)");
			Play.Say("exit");
			Play.Lobby();
		}
	}

	[Fact]
	public void TheInGameMenuContinuesRestartsAndExits()
	{
		Play.Menu();
		Play.Lobby();
		Play.Start("attention");
		Play.Seconds(5);
		Play.Key(KeyCode.Pause);
		Play.Sees("restart");
		Play.Escape();
		Assert.DoesNotContain("restart", Play.Screen);
		// Holding Escape for a second, rather than tapping it, also opens the in-game menu. The
		// key is released so it is not still held in later tests.
		Input.SetHeld(KeyCode.Escape, true);
		Play.Seconds(1);
		Input.SetHeld(KeyCode.Escape, false);
		Play.Sees("restart");
		Play.Say("restart");
		// Menu sets a two-minute limit, so 1:59 appearing within 3 s means restart began a full
		// round again.
		Assert.True(Play.Until(() => Play.Screen.Contains("1:59"), 3));
		Play.Key(KeyCode.Pause);
		Play.Say("exit");
		Play.Sees("Main menu");
	}

	[Fact]
	public void GameOverShowsItsRowsAndAchievementsAreSaved()
	{
		Play.Menu();
		OptionsManager.Instance.AISpeed = 1f;
		Play.Lobby();
		Play.Start("creativity");
		Play.Type("typefighters\n");
		// Typing this word in a round unlocks an achievement of the same name, which is saved to
		// Achievements_0.txt in the data folder.
		Assert.Contains("Typefighters=True", Play.Achievements());
		// The wait of 130 s covers the two-minute limit plus a margin.
		Play.Over(130);
		foreach (string row in new[] { "You", "Opponent", "Score:", "Accuracy:", "Gross WPM:", "Net WPM:", "Perfect words:", "Highest series:", "(after 2:00 min.)" })
			Play.Sees(row);
		// Against an AI at speed 1, with one word typed, only a defeat or a draw is accepted.
		Assert.Matches("Defeat!|Draw!", Play.Screen);
	}

	[Fact]
	public void TwoInstancesPlayEachOtherOverTheLoopback()
	{
		using (Peer host = new Peer())
		using (Peer client = new Peer())
		{
			host.Sees("Main menu");
			client.Sees("Main menu");
			host.Say("multi", "private");
			host.Say("host", "Waiting for client to connect...");
			client.Say("multi", "private");
			client.Say("join", "Address");
			// Return accepts the address the join page presets.
			client.Keys("\n");
			client.Sees("Press Enter to chat");
			host.Sees("to ready up");
			host.Keys("\n");
			// The pause gives the chat line time to open before text is typed into it.
			Thread.Sleep(500);
			host.Keys("hello there\n");
			client.Sees("hello there");
			host.Say("mode", "Projectiles");
			host.Keys("projectiles");
			client.Sees("Projectiles");
			client.Say("ready", "yes");
			client.Keys("yes");
			host.Sees("Ready up to start the game!");
			host.Say("ready", "yes");
			host.Keys("yes");
			host.Sees("score:");
			client.Sees("score:");
			// A word the host launches counts for the host alone: its 8 letters are 8 hits.
			host.Keys("\nabsolute\n");
			client.Sees("absolute");
			Thread.Sleep(1000);
			// Mine reads the bottom row carrying the label, which is the local player's row on
			// each peer's own last screen.
			Assert.Equal("8", Play.Mine("hits:", host.Screen));
			Assert.Equal("0", Play.Mine("hits:", client.Screen));
		}
	}

	[Fact]
	public void TheServerListSaysThereIsNoMatchmaking()
	{
		Play.Menu();
		Play.Say("multi", "servers");
		Play.Sees("No matchmaking in");
		Assert.DoesNotContain("refresh", Play.Screen);
	}

	// Each platform is chosen once per process, so the paid and service builds run as child
	// processes. The Game Jolt login panel is used by clicks (the terminal's mouse reports): a
	// refused login leaves it up, Close takes it away and brings back the menu, untouched by the typing.
	[Fact]
	public void PlatformsRunToTheirRefusalAndTheFreeBuildShowsItsEntries()
	{
		Play.Menu();
		Assert.Contains("Free version", Play.Screen);
		Assert.Contains("buy", Play.Screen);
		// Each platform runs in its own child process. The test game itself was booted as "free".
		using (Peer steam = new Peer(platform: "steam"))
		using (Peer gamejolt = new Peer(platform: "gamejolt"))
		using (Peer kongregate = new Peer(platform: "kongregate"))
		{
			gamejolt.Sees("User Token");
			// The first click lands inside the empty token field, and the name typed after it must
			// show there.
			gamejolt.Keys(Click(gamejolt.Screen, "[]") + "bob");
			gamejolt.Sees("[bob");
			gamejolt.Keys(Click(gamejolt.Screen, "[Login]"));
			Thread.Sleep(1000);
			Assert.Contains("Game Jolt login", gamejolt.Screen);
			gamejolt.Keys(Click(gamejolt.Screen, "[Close]"));
			Thread.Sleep(1000);
			Assert.DoesNotContain("Game Jolt login", gamejolt.Screen);
			gamejolt.Say("options", "audio");
			steam.Sees("Main menu");
			kongregate.Sees("Main menu");
			Thread.Sleep(500);
			Assert.DoesNotContain("Free version", steam.Screen);
			Assert.DoesNotContain(" buy", steam.Screen);
			Assert.Contains("Free version", kongregate.Screen);
			foreach (Peer peer in new[] { steam, kongregate })
			{
				// The second word in each Say is what to wait for, not a key to type.
				peer.Say("single", "uppercase");
				peer.Say("start", "score:");
				peer.Say("typefighters\n", "score:");
			}
			Thread.Sleep(1000);
			// Even after the achievement word is typed, no achievement file may appear in these
			// builds' data folders.
			Assert.Empty(Directory.GetFiles(steam.Data, "Achievements*"));
			Assert.Empty(Directory.GetFiles(kongregate.Data, "Achievements*"));
		}
	}

	// A left click on the second cell of the text (just inside a bracket), as the terminal reports it.
	static string Click(string screen, string text)
	{
		string[] rows = screen.Split('\n');
		int row = System.Array.FindIndex(rows, r => r.Contains(text));
		// The terminal counts columns and rows from 1, so the column adds one for that and one
		// more to step inside the bracket. For example, a text at index 5 gives column 7.
		return "\x1b[<0;" + (rows[row].IndexOf(text) + 2) + ";" + (row + 1) + "M";
	}

	[Fact]
	public void F12WritesAPngIntoTheScreenshotsFolder()
	{
		Play.Menu();
		Play.Key(KeyCode.F12);
		// Single requires exactly one PNG in the folder, the one this key press wrote.
		string shot = Directory.GetFiles(Play.Data("Screenshots"), "*.png").Single();
		byte[] png = File.ReadAllBytes(shot);
		Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
		// Bytes 16 to 19 of a PNG hold the image width in big-endian order, and it must match the
		// width of 1024 that Menu sets.
		Assert.Equal(1024, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
	}

	[Fact]
	public void TheVersionLabelShowsTheUpdateCheckResult()
	{
		Play.Menu();
		// The update check takes real network time, so Wait steps at a real pace and accepts any
		// of the three results.
		Assert.True(Play.Wait(() => Regex.IsMatch(Play.Screen, @"v0\.20140603 \((update check failed|up to date|update available: game-updates\.example)\)"), 60));
	}

	[Fact]
	public void CreditsOpenAnAddressAndQuit()
	{
		using (Peer peer = new Peer())
		{
			peer.Sees("Main menu");
			peer.Say("credits", "playing");
			peer.Sees("www.game.example");
			// The address stands on the address line, above the release line.
			Assert.True(SpinWait.SpinUntil(() => peer.Screen.Contains("Get it now"), 5000));
			Assert.True(peer.Screen.IndexOf("www.game.example") < peer.Screen.IndexOf("Get it now"));
			peer.Say("open", "http://www.game.example/");
			peer.Keys("quit");
			// The quit word must end the child within 10 s with exit code 0.
			Assert.True(peer.Exited(10));
			Assert.Equal(0, peer.ExitCode);
		}
	}
}
