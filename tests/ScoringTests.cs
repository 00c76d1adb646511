// Scoring: points times the combo value and its cap, hits, misses and perfect words, the score
// limit (JobTests.ARoundAgainstTheAIInEachModeRunsToItsLimit runs rounds to their time limit),
// the tie rule, and the speeds and accuracy of the game-over screen.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[Collection("game")]
public class ScoringTests
{
	static readonly string[] Words = { "absolute", "building", "children", "computer", "daughter", "elephant", "football", "hospital", "language", "mountain" };

	static string Own(string title) { return Regex.Match(Play.Row(title), @"\S+").Value; }

	// A valid word scores its length times the combo value 1 + modifier x combo; each hit adds 0.05
	// to the combo, a miss clears it, and the value stops at 8 (Strong: modifier 2).
	[Fact]
	public void ComboValueGrowsWithHitsClearsOnAMissAndStopsAtEight()
	{
		Play.Menu();
		Play.Lobby();
		Play.Say("combo", "strong");
		Play.Start("creativity");
		Play.Type(Words[0] + "\n");
		Assert.Equal(8 * 1.8, Play.Me.Score, 3);
		foreach (string word in Words.Skip(1)) Play.Type(word + "\n");
		Assert.Equal(8f, Play.Me.ComboValue);
		Play.Seconds(2);
		Assert.Equal("8.0x", Play.Mine("combo:"));
		Play.Type("questiox\bn\n");
		Assert.Equal(1.1, Play.Me.ComboValue, 3);
		Assert.Equal(8f, Play.Me.HighestCombo);
	}

	// A wrong character in a word is a miss and spoils the perfect word, a character that starts no
	// word is a miss; each finished word scores 1.
	[Fact]
	public void HitsMissesAndPerfectWordsAreCounted()
	{
		Play.Menu();
		Play.Lobby();
		Play.Start("attention");
		string first = Play.WaitWord();
		Play.Type(first, 0.02f);
		string second = Play.WaitWord();
		char wrong = second[1] == 'q' ? 'z' : 'q';
		Play.Type(second.Substring(0, 1) + wrong + second.Substring(1), 0.02f);
		Play.Type("#", 0.02f);
		Assert.Equal(first.Length + second.Length, Play.Me.Hits);
		Assert.Equal(2, Play.Me.Misses);
		Assert.Equal(2f, Play.Me.Score);
		Assert.Equal(2, Play.Me.Words);
		Assert.Equal(1, Play.Me.PerfectWords);
	}

	// After one minute with 40 hits and 2 misses: GWPM 40 / 5 = 8, NWPM 8 - 2 = 6, accuracy 40 / 42;
	// three of the five words had no miss.
	[Fact]
	public void GameOverShowsSpeedsAccuracyAndPerfectWords()
	{
		Play.Menu();
		Play.Lobby();
		Play.Say("victory", "time");
		Play.Enter("1");
		Play.Start("creativity");
		Play.Type("absolute\nbuilding\nchildren\ncomputex\br\ndaughtex\br\n");
		Play.Over(70);
		Assert.Equal("40", Own("Score:"));
		Assert.Equal(95.24.ToString("n2") + "%", Own("Accuracy:"));
		Assert.Equal("8", Own("Gross WPM:"));
		Assert.Equal("6", Own("Net WPM:"));
		Assert.Equal("3", Own("Perfect words:"));
		Assert.Equal("1.0x", Own("Highest series:"));
	}

	[Fact]
	public void TheScoreLimitEndsTheRoundOnceReached()
	{
		Play.Menu();
		Play.Lobby();
		Play.Say("victory", "score");
		Play.Enter("12");
		Play.Start("creativity");
		Play.Sees("/ 12");
		Play.Type("absolute\n");
		Assert.True(GameController.Instance.IsGameRunning);
		Play.Type("building\n");
		Play.Over(1);
		Assert.Contains("Victory!", Play.Screen);
		Assert.Equal("16", Own("Score:"));
	}

	// Equal scores are a draw (no mode breaks the tie); a limit of 0 ends the round at once at 0:0.
	[Fact]
	public void EqualScoresAreADraw()
	{
		Play.Menu();
		Play.Lobby();
		Play.Say("victory", "time");
		Play.Enter("0");
		Play.Start("creativity");
		Play.Over(1);
		Assert.Contains("Draw!", Play.Screen);
		Assert.Equal("0", Own("Score:"));
	}
}
