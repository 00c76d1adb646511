// Words: validity by the length range, the first letter and the case rule, and the fallbacks when
// a list has no word of the asked letter or length. The game's own DictionaryManager answers, with
// a custom list chosen on the lobby's page.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class DictionaryTests
{
	static void UseList(string name, string words)
	{
		File.WriteAllText(Play.Data("Dictionaries/" + name + ".txt"), words);
		Play.Menu();
		Play.Lobby();
		Play.Say("dictionary", "custom");
		Play.Use(name);
		Play.Loaded();
	}

	[Fact]
	public void AWordIsValidOnlyInRangeFromALetterAndInItsCase()
	{
		UseList("fruit", "Apple\nkiwi\nbanana\nwatermelon\néclair\n");
		Assert.True(DictionaryManager.IsWordValid("Apple"));
		Assert.False(DictionaryManager.IsWordValid("apple"));
		Assert.False(DictionaryManager.IsWordValid("grape"));
		Assert.False(DictionaryManager.IsWordValid("éclair"));
		Assert.True(DictionaryManager.IsWordValid("kiwi"));
		Assert.False(DictionaryManager.IsWordValid("watermelon"));
		OptionsManager.Instance.CheckCase = false;
		Assert.True(DictionaryManager.IsWordValid("APPLE"));
		// Crossed limits are put in order: 10 and 5 give 5 to 10 (and stay within 1 to 30).
		Play.Lengths(10, 5);
		Assert.True(DictionaryManager.IsWordValid("watermelon"));
		Assert.False(DictionaryManager.IsWordValid("kiwi"));
		Play.Lengths(0, 99);
		Assert.Equal(1, OptionsManager.Instance.WordLenghtMinReal);
		Assert.Equal(30, OptionsManager.Instance.WordLenghtMaxReal);
	}

	// A length change while a list is still being read applies to it once read: only "banana" has
	// 6 letters, so 7 to 8 leaves no word.
	[Fact]
	public void ALengthChangeWhileAListIsReadAppliesToIt()
	{
		File.WriteAllText(Play.Data("Dictionaries/kiwis.txt"), string.Concat(Enumerable.Repeat("kiwi\n", 300000)) + "banana\n");
		Play.Menu();
		Play.Lobby();
		Play.Say("dictionary", "custom");
		Play.Use("kiwis");
		Assert.True(DictionaryManager.Instance.Processing);
		Play.Lengths(7, 8);
		Play.Sees("Does not contain enough words of this length!");
	}

	// No word of the letter: the same length from the least used other letter; no word of the
	// length either: any word in range; nothing in range: "No word found". A built-in list, whose
	// cells are never empty in range, accepts the repeated letter for an empty cell.
	[Fact]
	public void MissingWordsFallBackInTurn()
	{
		UseList("phonetic", "Alpha\nbravo\ndelta\nbanana\ncherry\nkiwi\n");
		Assert.Equal(new[] { "Alpha", "bravo", "delta", "Alpha" }, new[] { 0, 1, 2, 3 }.Select(i => DictionaryManager.GetWord('z', 5)));
		Assert.Equal("cherry", DictionaryManager.GetWord('z', 7));
		Assert.Equal("kiwi", DictionaryManager.GetWord('z', 7));
		Play.Lengths(9, 9);
		Assert.Equal("No word found", DictionaryManager.GetWord('z', 9));
		Play.Menu();
		Play.Lengths(4, 30);
		Assert.InRange(DictionaryManager.GetWord('x', 30).Length, 4, 30);
		Assert.True(DictionaryManager.IsWordValid(new string('x', 30)));
		Assert.False(DictionaryManager.IsWordValid(new string('x', 29) + "y"));
	}
}
