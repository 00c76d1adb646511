using System.IO;
using System.IO.Compression;
using System.Text;

/// <summary>
/// Compression and text helpers for the dictionary transfer. Every method works only on its
/// arguments and touches no Unity API, so all of them may run on worker threads at the same time.
/// </summary>
public static class CompressionManager
{
    /// <summary>
    /// GZip-compresses data. An empty array stays empty, so the sender can mark an empty part.
    /// </summary>
    public static byte[] Compress(byte[] data)
    {
        if (data.Length == 0)
            return new byte[0];

        using (MemoryStream output = new MemoryStream())
        {
            // The GZip stream must be closed before the buffer is read, or its end is missing.
            using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
            {
                gzip.Write(data, 0, data.Length);
            }
            return output.ToArray();
        }
    }

    /// <summary>
    /// Reverses Compress. An empty array, or the single zero byte that marks an empty part on the
    /// network, gives an empty array.
    /// </summary>
    public static byte[] Decompress(byte[] data)
    {
        if (data.Length == 0 || (data.Length == 1 && data[0] == 0))
            return new byte[0];

        using (MemoryStream input = new MemoryStream(data))
        using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
        using (MemoryStream output = new MemoryStream())
        {
            gzip.CopyTo(output);
            return output.ToArray();
        }
    }

    /// <summary>
    /// UTF-8 without a byte order mark; ByteArrayToString gives the same string back.
    /// </summary>
    public static byte[] StringToByteArray(string text)
    {
        return Encoding.UTF8.GetBytes(text);
    }

    public static string ByteArrayToString(byte[] data)
    {
        return Encoding.UTF8.GetString(data);
    }

    /// <summary>
    /// Splits text into exactly count parts of about equal length. A cut is only made right after
    /// a '\n', so no line is ever divided; a part can therefore be empty (for example when one
    /// long line spans several shares). Joining the parts gives the text back.
    /// </summary>
    public static string[] SplitString(string text, int count)
    {
        string[] parts = new string[count];
        int start = 0;

        for (int i = 0; i < count; i++)
        {
            int end;
            if (i == count - 1)
            {
                end = text.Length;
            }
            else
            {
                end = (int)((long)text.Length * (i + 1) / count);
                if (end < start)
                    end = start;

                // Moves the cut forward to just after the next line break, unless it already
                // sits right after one.
                if (end > start && end < text.Length && text[end - 1] != '\n')
                {
                    int lineBreak = text.IndexOf('\n', end);
                    end = lineBreak < 0 ? text.Length : lineBreak + 1;
                }
            }

            parts[i] = text.Substring(start, end - start);
            start = end;
        }

        return parts;
    }
}
