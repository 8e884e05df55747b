using System.IO.Compression;
using System.Text;

namespace Logbook.MAUI.Core.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// GZips the UTF-8 text and returns it Base64 encoded, the form the change sets travel in.
    /// </summary>
    public static string Compress(this string text)
    {
        using var output = new MemoryStream();
        using (var gzip = new GZipStream(output, CompressionLevel.Optimal))
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            gzip.Write(bytes, 0, bytes.Length);
        }

        return Convert.ToBase64String(output.ToArray());
    }

    /// <summary>
    /// Reverses Compress: Base64 decodes, then unzips to UTF-8 text.
    /// </summary>
    public static string Decompress(this string text)
    {
        using var input = new MemoryStream(Convert.FromBase64String(text));
        using var gzip = new GZipStream(input, CompressionMode.Decompress);
        using var reader = new StreamReader(gzip, Encoding.UTF8);
        return reader.ReadToEnd();
    }

    /// <summary>
    /// Cuts the text to at most maxLength characters; null and shorter text come back unchanged.
    /// </summary>
    public static string ToSubString(this string text, int maxLength)
    {
        return text?.Length > maxLength ? text.Substring(0, maxLength) : text;
    }
}
