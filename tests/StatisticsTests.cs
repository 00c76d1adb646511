// Achievements are saved in the data folder only while every setting allows them: a list that is
// not sparse, a time limit of 2 or a score limit of 25, words of at least 4 letters, speed and AI
// speed of at least 1. Typing crowbar, lambda and gordon in one round earns Fanboy.
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("game")]
public class StatisticsTests
{
	static void Round()
	{
		Play.Key(KeyCode.Pause);
		Play.Say("restart");
		Assert.True(Play.Until(() => GameController.Instance.IsGameRunning, 5));
		Play.Type("crowbar\nlambda\ngordon\n");
	}

	[Fact]
	public void AchievementsAreSavedOnlyWhenEverySettingAllowsThem()
	{
		File.WriteAllText(Play.Data("Dictionaries/few.txt"), "crowbar\nlambda\ngordon\n");
		Play.Menu();
		OptionsManager o = OptionsManager.Instance;
		o.AISpeed = 1f;
		Play.Lobby();
		Play.Start("creativity");
		Action[] blocks =
		{
			() => o.WordLengthMin = 3,
			() => o.TimeLimit = 1,
			() => { o.VictoryCondition = VictoryCondition.Scorelimit; o.ScoreLimit = 24; },
			() => o.SpeedModifier = 0.9f,
			() => o.AISpeed = 0.9f,
			() => { o.CustomDictionary = "few"; o.UseCustomDictionary = true; },
		};
		Action[] allows =
		{
			() => o.WordLengthMin = 4,
			() => o.TimeLimit = 2,
			() => o.ScoreLimit = 25,
			() => o.SpeedModifier = 1f,
			() => o.AISpeed = 1f,
			() => o.UseCustomDictionary = false,
		};
		for (int i = 0; i < blocks.Length; i++)
		{
			blocks[i]();
			Play.Loaded();
			Round();
			Assert.DoesNotContain("Fanboy=True", Play.Achievements());
			allows[i]();
			Play.Loaded();
		}
		Assert.DoesNotContain("LibraryAccess=True", Play.Achievements());
		Round();
		Assert.Contains("Fanboy=True", Play.Achievements());
	}
}
