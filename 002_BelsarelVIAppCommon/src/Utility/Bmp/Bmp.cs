namespace Belsarel.VI.App.Common.Utility.Bmp;

/// <summary>
/// Provides the constant value of number is where first 2 bytes of a BMP file.
/// </summary>
/// <remarks>See the information at http://www.file-recovery.com/bmp-signature-format.htm</remarks>
public class BmpIdentifier
{
    /// <summary>
    /// The "Bitmap" identifier, stored as <see cref="ushort" /> in a BMP header, BE (16973).
    /// </summary>
    public const uint BmpHeaderIdentifier = 0x424D;
}

/// <summary>
/// Represents a reader of Bmp-format.
/// </summary>
public class BmpReader : IImageReader
{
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

        // Skip BITMAPFILEHEADER.
        reader.BaseStream.Seek(18, SeekOrigin.Begin);

        var width = reader.ReadInt32();
        var height = reader.ReadInt32();

        // Skips the 2-byte planes field.
        reader.BaseStream.Seek(2, SeekOrigin.Current);

        var bitCount = reader.ReadUInt16();
        // Channels is bits per pixel divided by 8, so 24 gives 3 and bit counts below 8 give 0.
        return new ImageInformation(width, height, bitCount / 8, bitCount, ExifOrientation.None);
    }

    /// <summary>
    /// Determines whether the data of the specified stream is in supported image format.
    /// </summary>
    /// <param name="reader"><see cref="BinaryReader"/>. The caller has responsibility to clean this up.</param>
    /// <returns><c>true</c> if the data of specified stream is in supported image format; otherwise, <c>false</c>.</returns>
    public bool Validation(BinaryReader reader)
    {
        // Check
        if (reader == null)
        {
            throw new ArgumentNullException(nameof(reader));
        }

        // ReadUInt16 equals "BM" - Header of Bitmap.
        if (ReadBin.ReadUInt16(reader, false) != BmpIdentifier.BmpHeaderIdentifier)
        {
            return false;
        }

        reader.BaseStream.Seek(2, SeekOrigin.Begin);
        // The declared file size at offset 2 may not exceed the actual stream length; shorter
        // declared sizes pass.
        return reader.ReadInt32() <= reader.BaseStream.Length;
    }
}
