/*
 * Reads width, height, samples per pixel, bits per sample and orientation from a TIFF header, and
 * checks that a TIFF has exactly one image directory. Both methods read the byte-order marker
 * first, skip the version field and follow the 4-byte offset to the first directory. Every value
 * is read with ReadBin in the file's byte order. The stream must start at the file's first byte.
 */
using Belsarel.VI.Core.Logging;
using System.IO;

namespace Belsarel.VI.App.Common.Utility.Tiff
{
  /// <summary>
  /// ・ｽ・ｽﾌク・ｽ・ｽ・ｽX・ｽ・ｽB
  /// </summary>
  public class TiffReader : IImageReader
  {
    public ImageInformation GetInformation(BinaryReader reader)
    {
      // Any marker other than the little-endian one is treated as big-endian here; only Validation
      // rejects unknown markers.
      bool isLittleEndian = (ReadBin.ReadUInt16(reader) == TiffIdentifier.LittleEndianMarker);

      reader.BaseStream.Seek(2, SeekOrigin.Current); // Skip the file version (42)
      uint directoryOffset = ReadBin.ReadUInt32(reader, isLittleEndian);

      if (directoryOffset == 0)
      {
        throw new InvalidDataException("Directory offset is 0.");
      }

      reader.BaseStream.Position = directoryOffset;
      ushort entriesNum = ReadBin.ReadUInt16(reader, isLittleEndian);

      int? width = null;
      int? height = null;
      int? samplesPerPixel = null;
      int? bitsPerSample = null;
      ExifOrientation orientation = ExifOrientation.None;

      for (int i = 0; i < entriesNum; i++)
      {
        ushort entryTag = ReadBin.ReadUInt16(reader, isLittleEndian);
        ushort entryType = ReadBin.ReadUInt16(reader, isLittleEndian);
        uint entryCount = ReadBin.ReadUInt32(reader, isLittleEndian);
        int? value = null;
        // Multi-valued entries are skipped and their value stays null; for example, an RGB file
        // with a BitsPerSample count of 3 yields a null BitDepth.
        if (entryCount > 1)
        {
          LogManager.Logger.Warning("The value size is " + entryCount.ToString() + " Tag: " + entryTag.ToString());
          reader.BaseStream.Seek(4, SeekOrigin.Current);
        }
        else
        {
          switch (entryType)
          {
            // Values shorter than four bytes sit at the start of the 4-byte field, so the rest of
            // the field is skipped to reach the next entry.
            case TiffIdentifier.ByteMarker:
              value = ReadBin.ReadBytes(reader, 1, isLittleEndian)[0];
              reader.BaseStream.Seek(3, SeekOrigin.Current);
              break;

            case TiffIdentifier.ShortMarker:
              value = ReadBin.ReadUInt16(reader, isLittleEndian);
              reader.BaseStream.Seek(2, SeekOrigin.Current);
              break;

            case TiffIdentifier.LongMarker:
              value = (int)ReadBin.ReadUInt32(reader, isLittleEndian);
              break;

            default:
              reader.BaseStream.Seek(4, SeekOrigin.Current);
              LogManager.Logger.Warning("Unknown type:"+ entryType.ToString() + " Tag: " + entryTag.ToString());
              break;
          }
        }

        switch(entryTag)
        {
          case TiffIdentifier.WidthMarker:
            width = value;
            break;
          case TiffIdentifier.HeightMarker:
            height = value;
            break;
          case TiffIdentifier.BitsPerSampleMarker:
            bitsPerSample = value;
            break;
          case TiffIdentifier.SamplesPerPixelMarker:
            samplesPerPixel = value;
            break;
          case TiffIdentifier.OrientationMarker:
            // An orientation entry without a readable value falls back to 1.
            orientation = (ExifOrientation)(value == null ? 1 : value);
            break;
        }
      }

      // Only the first directory is examined. Tags that never appear stay null, while orientation
      // defaults to None.
      return new ImageInformation(width, height, samplesPerPixel, bitsPerSample, orientation);
    }

    public bool Validation(BinaryReader reader)
    {
      ushort marker = ReadBin.ReadUInt16(reader);
      bool isLittleEndian;
      if (marker == 0x4949)
      {
        isLittleEndian = true;
      }
      else if (marker == 0x4D4D)
      {
        isLittleEndian = false;
      }
      else
      {
        return false;
      }

      reader.BaseStream.Seek(2, SeekOrigin.Current); // Skip the file version (42)
      uint directoryOffset;
      directoryOffset = ReadBin.ReadUInt32(reader, isLittleEndian);

      if (directoryOffset == 0)
      {
        return false;
      }

      reader.BaseStream.Position = directoryOffset;

      ushort entriesCount;
      entriesCount = ReadBin.ReadUInt16(reader, isLittleEndian);
      // Jumps over all 12-byte entries to the 4-byte offset of the next directory; a non-zero
      // offset means more images, and the file is rejected. Reading past the end of the stream
      // throws, and ImageUtils.Validation logs and rethrows that exception.
      reader.BaseStream.Position += entriesCount * 12;

      directoryOffset = ReadBin.ReadUInt32(reader, isLittleEndian);
      return (directoryOffset == 0);
    }
  }
}
