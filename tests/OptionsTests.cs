// Options: the options file keeps what it holds and records the defaults of what it lacks, values
// are clamped where they are set and where they are read, and colour-scheme files are read line by
// line.
using System.IO;
using UnityEngine;
using Xunit;

[Collection("game")]
public class OptionsTests
{
	// A fresh start needs its own data folder, so it runs as a child process.
	[Fact]
	public void TheOptionsFileKeepsItsValuesAndRecordsTheDefaults()
	{
		string data = Peer.Folder(), file = Path.Combine(data, "options.txt");
		File.WriteAllText(file, "TimeLimit=7\nScoreLimit=lots\nCheckCase=False\nSpeedModifier=0.01\nno separator\n");
		using (Peer peer = new Peer(data))
		{
			peer.Sees("Main menu");
			peer.Say("single", "0.2x");
			peer.Keys("exit");
			peer.Sees("Main menu");
			peer.Keys("quit");
			Assert.True(peer.Exited(10));
			string[] lines = File.ReadAllLines(file);
			foreach (string kept in new[] { "TimeLimit=7", "CheckCase=False", "SpeedModifier=0.01" }) Assert.Contains(kept, lines);
			foreach (string recorded in new[] { "ScoreLimit=50", "WordLengthMin=4", "WordLengthMax=8", "AISpeed=1", "VolumeEffects=1", "ShakeEffects=True", "LastIp=127.0.0.1", "ColorScheme=0", "ComboModifier=0", "VictoryCondition=0" })
				Assert.Contains(recorded, lines);
			Assert.DoesNotContain("no separator", lines);
		}
	}

	[Fact]
	public void ValuesAreClampedToTheirRanges()
	{
		Play.Menu();
		Play.Lobby();
		Play.Say("length", "longest");
		Play.Enter("99");
		Play.Loaded();
		Assert.Equal("30", Play.Option("WordLengthMax"));
		Play.Say("length", "shortest");
		Play.Enter("0");
		Play.Loaded();
		Assert.Equal("1", Play.Option("WordLengthMin"));
		Play.Say("tempo");
		Play.Enter("50");
		Assert.Contains("20.0x", Play.Row("tempo"));
		Play.Say("tempo");
		Play.Enter("0,1");
		Assert.Contains("0.2x", Play.Row("tempo"));
		Play.Say("ai");
		Play.Enter("1,5");
		Assert.Contains("1.5x", Play.Row("ai"));
		Play.Menu();
		Play.Say("options", "audio", "effects");
		Play.Enter("150");
		Assert.Contains("100%", Play.Row("effects"));
		Play.Say("effects");
		Play.Enter("-5");
		Assert.Contains("0%", Play.Row("effects"));
		Assert.Equal("0", Play.Option("VolumeEffects"));
	}

	// Only RGBA(r, g, b, a) lines count; one with the wrong number of values uses up its place.
	// A scheme whose file is gone falls back to the built-in one.
	[Fact]
	public void ColourSchemeFilesAreReadLineByLine()
	{
		Play.Menu();
		File.WriteAllText(Play.Data("ColorSchemes/palette.txt"), "My palette\nRGBA(0.1, 0.2, 0.3, 1)\nRGBA(0.5, 0.5)\nRGBA(0.25, 0.25, 0.25, 1)\r\nRGBA(1.000, 0.000, 0.000, 1.000)\n");
		File.WriteAllText(Play.Data("PlayerColorSchemes/pair.txt"), "RGBA(0, 0, 1, 1)\nRGBA(1, 1, 0, 1)\n");
		Play.Say("options", "display", "colours", "white", "colours", "custom");
		Play.Use("palette");
		Assert.Contains("Custom (palette)", Play.Row("colours"));
		Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 1f), OptionsManager.GetActiveColor());
		Assert.Equal(new Color(0.25f, 0.25f, 0.25f, 1f), OptionsManager.GetShadowColor());
		Assert.Equal(new Color(1f, 0f, 0f, 1f), OptionsManager.GetBackgroundColor());
		Play.Say("players", "custom");
		Play.Use("pair");
		Assert.Contains("Custom (pair)", Play.Row("players"));
		Assert.Equal(new Color(0f, 0f, 1f, 1f), OptionsManager.GetPlayerColor(0));
		Assert.Equal(new Color(1f, 1f, 0f, 1f), OptionsManager.GetPlayerColor(1));
		File.Delete(Play.Data("ColorSchemes/palette.txt"));
		Play.Frames(2);
		Assert.Contains("White", Play.Row("colours"));
		Assert.Equal(new Color(1f, 1f, 1f, 1f), OptionsManager.GetBackgroundColor());
		OptionsManager.ApplyDefaultPlayerColorScheme(0);
	}
}
