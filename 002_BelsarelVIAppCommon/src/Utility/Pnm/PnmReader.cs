using System.Globalization;
using System.Text;

namespace Belsarel.VI.App.Common.Utility.Pnm;

/// <summary>
/// Represents a reader of PNM-format.
/// </summary>
public class PnmReader : IImageReader
{
    /// <summary>
    /// The portable image format that is supported.
    /// </summary>
    private static readonly string[] _Codes = ["P2", "P3", "P4", "P5", "P6", "P7"];

    /// <summary>
    /// Gets the information of the image.
    /// </summary>
    /// <param name="reader"><see cref="BinaryReader"/></param>
    /// <returns><see cref="ImageInformation"/></returns>
    public ImageInformation GetInformation(BinaryReader reader)
    {
        // Check
        if (reader == null)
        {
            throw new ArgumentNullException(nameof(reader));
        }

        try
        {
            // Rewinds to the start, so a stream already advanced by Validation is read again from
            // the magic code line.
            reader.BaseStream.Seek(0, SeekOrigin.Begin);

            // Disposing this StreamReader also disposes the reader's underlying stream, so the
            // BinaryReader cannot be used after this call.
            using (var sr = new StreamReader(reader.BaseStream))
            {
                var code = sr.ReadLine()!;
                // Only P2 to P7 are accepted here, so P1 never gets past this check even though a
                // P1 branch exists below.
                if (!IsPNM(code))
                {
                    throw new Exception("The parsed stream is not portable image format.");
                }

                string dimension;
                // Comment lines beginning with '#' between the code and the dimension line are
                // skipped; a stream that ends here makes ReadLine return null and StartsWith
                // throws.
                while ((dimension = sr.ReadLine()!).StartsWith('#'))
                {
                    // Skip comment line.
                }

                // Width and height must be on one line separated by a single space; any other
                // layout leaves both at zero.
                var sDimension = dimension.Split(' ');
                var culture = CultureInfo.CurrentCulture;
                var width = 0;
                var height = 0;
                if (sDimension?.Length > 1)
                {
                    width = int.Parse(sDimension[0], culture);
                    height = int.Parse(sDimension[1], culture);
                }

                var componentCount = 0;
                // Starts at 1 so that P1 and P4, which carry no maximum value line, report 8 bits.
                var courceIndex = 1;
                if (code == "P1" || code == "P4")
                {
                    componentCount = 1;
                }
                else if (code == "P2" || code == "P5")
                {
                    componentCount = 1;
                    // The next line holds the maximum sample value; for example 255 gives 8 bits
                    // and 65535 gives 16.
                    courceIndex = int.Parse(sr.ReadLine() ?? "", culture);
                }
                else if (code == "P3" || code == "P6")
                {
                    componentCount = 3;
                    courceIndex = int.Parse(sr.ReadLine() ?? "", culture);
                }

                // A maximum value above 255 is reported as 16 bits; P7 falls through with zero
                // components.
                return new ImageInformation(width, height, componentCount, courceIndex > 255 ? 16 : 8, ExifOrientation.None);
            }
        }
        catch (FormatException ex)
        {
            throw new InvalidDataException("The data that has an invalid format.", ex);
        }
        catch (OverflowException ex)
        {
            // An int.Parse value beyond int range ends here and surfaces as InvalidDataException.
            throw new InvalidDataException("The data of length of actual read data is different from that of specified length.", ex);
        }
    }

    /// <summary>
    /// Determines whether the data of the specified stream is in supported image format.
    /// </summary>
    /// <param name="reader">The stream. The caller has responsibility to clean this up.</param>
    /// <returns><c>true</c> if the data of specified stream is in supported image format; otherwise, <c>false</c>.</returns>
    public bool Validation(BinaryReader reader)
    {
        // Check
        if (reader == null)
        {
            throw new ArgumentNullException(nameof(reader));
        }

        try
        {
            // No seek is done first, so the header is read from the stream's current position,
            // byte by byte so that Position ends right after the header lines.
            {
                var line = ReadLine(reader.BaseStream)!;
                if (!IsPNM(line))
                {
                    return false;
                }

                string dimension;
                while ((dimension = ReadLine(reader.BaseStream)!).StartsWith('#'))
                {
                    // Skip comment line.
                }

                var sDimension = dimension.Split(' ');
                var culture = CultureInfo.CurrentCulture;
                var width = 0;
                var height = 0;
                if (sDimension?.Length > 1)
                {
                    width = int.Parse(sDimension[0], culture);
                    height = int.Parse(sDimension[1], culture);
                }

                // P7 keeps int.MaxValue, so the length check below fails for it.
                var expect = int.MaxValue;
                if (line == "P1" || line == "P2")
                {
                    // The text formats P1 and P2 are checked by the whitespace count on the last
                    // line rather than by remaining length.
                    return CheckEnd(reader, width);
                }
                else if (line == "P3")
                {
                    // For P3, the last line should hold width * 3 - 1 separators, e.g. width 4
                    // gives 12, which matches 11 spaces.
                    return CheckEnd(reader, width * 3);
                }
                else if (line == "P4")
                {
                    // For example 640 x 480 expects at least 38400 bytes left after the header.
                    expect = height * width / 8;
                }
                else if (line == "P5")
                {
                    expect = height * width;
                }
                else if (line == "P6")
                {
                    expect = height * width * 3;
                }

                // Position is right after the dimension line, so the result compares against
                // the bytes that remain after it.
                return reader.BaseStream.Length - reader.BaseStream.Position >= expect;
            }
        }
        catch (Exception)
        {
            // Any failure, including parse errors and a null line, counts as not valid rather than
            // propagating.
            return false;
        }
    }

    /// <summary>
    /// Reads one header line byte by byte (without buffering ahead); null at the end of the stream.
    /// </summary>
    private static string? ReadLine(Stream stream)
    {
        var line = new StringBuilder();
        int c;
        while ((c = stream.ReadByte()) >= 0 && c != '\n')
        {
            line.Append((char)c);
        }
        return c < 0 && line.Length == 0 ? null : line.ToString().TrimEnd('\r');
    }

    /// <summary>
    /// Determine whether the end of line is white space or not.
    /// </summary>
    /// <param name="reader">The <see cref="BinaryReader"/>.</param>
    /// <param name="expected">If the end of Line is included, the number should be the number of columns + 1</param>
    /// <returns></returns>
    private static bool CheckEnd(BinaryReader reader, int expected)
    {
        // Scans backwards from the last byte to the previous newline, counting whitespace
        // characters on the final line.
        reader.BaseStream.Seek(-1, SeekOrigin.End);
        var p = reader.BaseStream.Position;

        // ReadChar decodes using the reader's encoding, so multi-byte characters may shift the
        // scan.
        var ch = reader.ReadChar();
        var space = 0;
        while (ch != '\n')
        {
            p--;
            reader.BaseStream.Seek(p, SeekOrigin.Begin);

            ch = reader.ReadChar();
            if (char.IsWhiteSpace(ch))
            {
                space++;
            }
        }

        // A final line with no whitespace, such as a trailing newline only, is accepted regardless
        // of the expected count.
        return space == 0 || (space + 1) == expected;
    }

    /// <summary>
    /// Determines whether the specified string is a matched with PNM-format code.
    /// </summary>
    /// <param name="code">The string.</param>
    /// <returns>
    /// <c>true</c> if the specified string is matched to PNM format; otherwise, <c>false</c>.
    /// </returns>
    private static bool IsPNM(string code)
    {
        return _Codes.Contains(code);
    }
}
