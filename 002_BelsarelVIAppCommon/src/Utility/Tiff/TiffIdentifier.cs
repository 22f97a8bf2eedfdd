/*
 * Numeric constants for the TIFF header and directory entries that TiffReader compares against.
 * Each directory entry spans 12 bytes: a 2-byte tag, a 2-byte type, a 4-byte count and a 4-byte
 * value or offset.
 */
namespace Belsarel.VI.App.Common.Utility.Tiff
{
  public class TiffIdentifier
  {
    //========================================
    // Member variables.
    //========================================
    public const int EntrySize = 12;

    /// <summary>
    /// Both markers consist of two equal bytes, so they read the same in either byte order.
    /// </summary>
    public const ushort LittleEndianMarker = 0x4949;
    public const ushort BigEndianMarker = 0x4d4d;

    public const ushort ByteMarker = 1;
    public const ushort ShortMarker = 3;
    public const ushort LongMarker = 4;

    public const ushort WidthMarker = 256;
    public const ushort HeightMarker = 257;

    public const ushort BitsPerSampleMarker = 258;
    public const ushort OrientationMarker = 274;
    public const ushort SamplesPerPixelMarker = 277;
  }
}
