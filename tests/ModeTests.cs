// Lines: each taken field scores 1 as a word does in every mode, a completed row, column or
// diagonal one point more per field of it; a field that completes two lines at once scores both
// and earns Overkill, and the next board follows after 3 s. Projectiles: a valid word typed into the field flies at the opponent and scores 1 when it
// arrives; an invalid one is not sent; typing an incoming word removes it and scores.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class ModeTests
{
	static void Take(params int[] fields)
	{
		foreach (int field in fields) Play.Type(GameController.GetWordTarget(field).GetWord(), 0.02f, 1);
	}

	[Fact]
	public void LinesScoreTheirFieldsAndTwoAtOnceAreOverkill()
	{
		Play.Menu();
		OptionsManager.Instance.AISpeed = 1f;
		Play.Lobby();
		Play.Start("lines");
		Assert.Equal(9, Play.Words().Count);
		// Fields count from the bottom left, row by row: 0 1 2 is the bottom row, 0 3 6 the left column.
		Take(1, 2, 3, 6);
		Assert.Equal(4f, Play.Me.Score);
		Take(0);
		Assert.Equal(4f + 1 + 2 * 3, Play.Me.Score);
		Assert.Contains("Overkill=True", Play.Achievements());
		Play.Seconds(2.5f);
		Assert.Empty(Play.Words());
		Assert.True(Play.Until(() => Play.Words().Count == 9, 1));
		Take(2, 4, 6);
		Assert.Equal(11f + 3 + 3, Play.Me.Score);
	}

	// The AI blocks a row the player holds fields of before it goes for a line of its own: with 0 and
	// 2 the player's, it types field 1. No word starts with t or f, the letters the AI types for a
	// miss, so a miss takes it to no other field.
	[Fact]
	public void TheAIBlocksARowThePlayerHolds()
	{
		File.WriteAllText(Play.Data("Dictionaries/blocks.txt"), "acre\nbark\ncalm\ndusk\nedge\ngulp\nhymn\nicon\njolt\nkelp\nlamp\nmost\nnest\nopal\npork\nrust\nsalt\nvast\nwasp\nyarn\nzinc\n");
		Play.Menu();
		Play.Lobby();
		Play.Say("dictionary", "custom");
		Play.Use("blocks");
		Play.Loaded();
		Play.Start("lines");
		Take(0, 2);
		Assert.True(Play.Until(() => WordTargetManager.GetTarget(1) != null, 10));
		Assert.Equal(1, WordTargetManager.GetTarget(1).GetId());
	}

	[Fact]
	public void ProjectilesFlyAtTheOpponentAndScoreOnArrival()
	{
		Play.Menu();
		Play.Lobby();
		Play.Say("tempo");
		Play.Enter("10");
		Play.Start("projectiles");
		Play.Type("\nzzqx\n");
		Play.Type("\nabsolute\n", 0.02f, 1);
		Assert.Contains("absolute", Play.Screen);
		Assert.DoesNotContain(GameController.AllWordTargets, w => w.GetWord() == "zzqx");
		Assert.Equal(0f, Play.Me.Score);
		Play.Seconds(1.5f);
		Assert.Equal(1f, Play.Me.Score);
		Assert.DoesNotContain("absolute", Play.Screen);
		string incoming = Play.WaitWord(65);
		Play.Type(incoming, 0.02f, 1);
		Assert.Equal(2f, Play.Me.Score);
		Assert.DoesNotContain(incoming, Play.Words());
	}
}
