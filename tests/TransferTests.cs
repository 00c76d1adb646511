// The custom dictionary travels to the other peer in parts: SplitString cuts a text into exactly N
// parts, only right after a line break, and the parts join back to the text; each part is
// compressed, and an empty part (sent as one zero byte) comes back empty.
using System.IO;
using System.Linq;
using Xunit;

[Collection("game")]
public class TransferTests
{
	[Fact]
	public void SplitStringCutsIntoExactlyNPartsAtLineBreaks()
	{
		string text = File.ReadAllText("/usr/share/dict/british-english");
		string[] parts = CompressionManager.SplitString(text, 100);
		Assert.Equal(100, parts.Length);
		Assert.Equal(text, string.Concat(parts));
		Assert.All(parts.Take(99), p => Assert.EndsWith("\n", p));
		Assert.All(parts, p => Assert.InRange(p.Length, text.Length / 100 - 50, text.Length / 100 + 50));

		string longLine = "a\n" + new string('b', 50) + "\nc\n";
		string[] few = CompressionManager.SplitString(longLine, 10);
		Assert.Equal(10, few.Length);
		Assert.Equal(longLine, string.Concat(few));
		Assert.Contains(few, p => p.Contains("\n" + new string('b', 50) + "\n"));
		Assert.Contains(string.Empty, few);

		byte[] part = CompressionManager.StringToByteArray(parts[42]);
		Assert.Equal(parts[42], CompressionManager.ByteArrayToString(CompressionManager.Decompress(CompressionManager.Compress(part))));
		Assert.Empty(CompressionManager.Compress(new byte[0]));
		Assert.Empty(CompressionManager.Decompress(new byte[] { 0 }));
	}
}
