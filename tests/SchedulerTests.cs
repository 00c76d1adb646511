// Gameplay time: the game menu pauses the round's clock and its scheduled events; the speed
// modifier scales scheduled gameplay events but not the round's clock. Attention's next word is
// scheduled 1 to 5 s of gameplay time ahead.
using UnityEngine;
using Xunit;

[Collection("game")]
public class SchedulerTests
{
	[Fact]
	public void ThePausedRoundStandsStill()
	{
		Play.Menu();
		Play.Lobby();
		Play.Start("attention");
		Play.Key(KeyCode.Pause, 2);
		float paused = GameController.GetGameTime();
		Play.Seconds(10);
		Assert.False(Play.AnyWord);
		Assert.Equal(paused, GameController.GetGameTime());
		Play.Escape();
		Assert.True(Play.Until(() => Play.AnyWord, 5.5f));
		Assert.True(GameController.GetGameTime() > paused);
	}

	[Fact]
	public void TheSpeedModifierScalesScheduledEventsButNotTheClock()
	{
		Play.Menu();
		Play.Lobby();
		Play.Start("attention");
		Assert.False(Play.Until(() => Play.AnyWord, 0.9f));
		Play.Key(KeyCode.Pause);
		Play.Say("exit");
		Play.Lobby();
		Play.Say("tempo");
		Play.Enter("20");
		Play.Start("attention");
		Assert.True(Play.Until(() => Play.AnyWord, 0.3f));
		Play.Seconds(2.5f);
		Assert.InRange(GameController.GetGameTime(), 2.5f, 3f);
	}
}
