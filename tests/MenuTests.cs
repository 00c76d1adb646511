// Menus: pages stack, abort steps back one page at a time (first dropping a half-typed word), the
// first page stays; input pages take only numbers.
using Xunit;

[Collection("game")]
public class MenuTests
{
	[Fact]
	public void AbortStepsBackOnePageAndTheFirstPageStays()
	{
		Play.Menu();
		Play.Say("options", "display", "colours");
		Play.Sees("lunarized");
		Play.Escape();
		Assert.DoesNotContain("lunarized", Play.Screen);
		Play.Type("vsy");
		Play.Escape();
		Assert.Contains("background", Play.Screen);
		Play.Say("vsync");
		Play.Sees("yes");
		Play.Escape();
		Play.Escape();
		Assert.DoesNotContain("background", Play.Screen);
		Assert.Contains("audio", Play.Screen);
		Play.Escape();
		Play.Escape();
		Assert.DoesNotContain("audio", Play.Screen);
		Assert.Contains("Main menu", Play.Screen);
		Play.Say("credits");
		Play.Sees("playing");
	}

	[Fact]
	public void InputPagesTakeOnlyNumbers()
	{
		Play.Menu();
		Play.Lobby();
		Play.Say("victory", "time");
		Play.Enter("soon");
		Assert.Contains("Minutes:", Play.Screen);
		Assert.Equal("2", Play.Option("TimeLimit"));
		Play.Enter("3");
		Assert.DoesNotContain("Minutes:", Play.Screen);
		Assert.DoesNotContain("score", Play.Screen);
		Assert.Equal("3", Play.Option("TimeLimit"));
		Play.Say("ai");
		Play.Enter("quick");
		Assert.Contains("Factor:", Play.Screen);
		Assert.Contains("0.2x", Play.Row("ai"));
	}
}
