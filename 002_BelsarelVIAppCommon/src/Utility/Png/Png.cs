namespace Belsarel.VI.App.Common.Utility.Png;

/// <summary>
/// Calculates CRC for PNG format byte array.
/// </summary>
public static class Crc32
{
    /// <summary>
    /// Buffer of <see cref="Crc32"/>
    /// </summary>
    private static readonly uint[] _CrcTable = CreateCrcTable();

    /// <summary>
    /// The CRC state after processing the IDAT chunk type.
    /// </summary>
    private static readonly uint _PngAllCrc = GetCrcPNG_IDAT();

    /// <summary>
    /// Returns the PNG chunk CRC over the IDAT type followed by chunkData; null data yields 0
    /// rather than the CRC of the type alone.
    /// </summary>
    public static uint CalculateCrcForIDAT(byte[]? chunkData)
    {
        if (chunkData == null) return 0;

        // Continues from the precomputed state after the four type bytes, since the PNG CRC covers
        // type and data but not length.
        uint crc32 = _PngAllCrc;

        foreach (byte b in chunkData)
        {
            byte index = (byte)((crc32 ^ b) & 0xFF);
            crc32 = (crc32 >> 8) ^ _CrcTable[index];
        }

        // The final XOR completes the standard CRC-32 used by PNG, whose register starts at all
        // ones.
        return crc32 ^ 0xFFFFFFFF;
    }

    /// <summary>
    /// Builds the 256-entry lookup table for the reflected CRC-32 polynomial, one byte processed
    /// per lookup.
    /// </summary>
    private static uint[] CreateCrcTable()
    {
        uint crc;
        var table = new uint[256];

        for (uint n = 0; n < 256u; n++)
        {
            crc = n;
            for (uint k = 8; k > 0; k--)
            {
                if ((crc & 1) == 1)
                {
                    crc = 0xedb88320 ^ (crc >> 1);
                }
                else
                {
                    crc >>= 1;
                }
            }

            table[n] = crc;
        }

        return table;
    }

    private static uint GetCrcPNG_IDAT()
    {
        // The chunk type is written big-endian, matching the 0x49444154 IDAT type compared in
        // PngReader.
        uint chunkType = 1229209940;

        byte[] ChunkTypeBytes =
        [
             (byte)((chunkType>>24) & 0xFF),
             (byte)((chunkType>>16)& 0xFF),
             (byte)((chunkType>>8)& 0xFF),
             (byte)((chunkType)& 0xFF),  
        ];

        // Not finalized with XOR so CalculateCrcForIDAT can keep feeding data bytes.
        uint crc32 = 0xFFFFFFFF;

        foreach (byte b in ChunkTypeBytes)
        {
            byte index = (byte)((crc32 ^ b) & 0xFF);
            crc32 = (crc32 >> 8) ^ _CrcTable[index];
        }

        return crc32;
    }
}

/// <summary>
/// Represents a reader of PNG-format.
/// </summary>
public class PngReader : IImageReader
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

        // Offset 12 skips the 8-byte signature and the 4-byte length of the first chunk, which
        // must be IHDR.
        reader.BaseStream.Seek(12, SeekOrigin.Begin);
        var type = ReadBin.ReadUInt32(reader, false);
        if (type == 0x49484452U)
        {
            var width = ReadBin.ReadUInt32(reader, false);
            var height = ReadBin.ReadUInt32(reader, false);
            var bitDepth = reader.ReadByte();
            var colorType = GetComponentCount((PngColorType)reader.ReadByte());

            // Width and height are stored as uint; values above int.MaxValue become negative after
            // the cast.
            return new ImageInformation((int)width, (int)height, colorType, bitDepth, ExifOrientation.None);
        }

        // else
        throw new InvalidDataException("The parsed binary reader is not PNG format.");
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

        // The stream must be positioned at the signature; the reader does not seek first.
        if (ReadBin.ReadUInt64(reader, false) != 0x89504E470D0A1A0A)
        {
            return false;
        }

        var existIDAT = false;
        while (reader.BaseStream.Position < reader.BaseStream.Length)
        {
            try
            {
                var chunkLength = ReadBin.ReadUInt32(reader, false);
                var chunkType = ReadBin.ReadUInt32(reader, false);

                if (chunkType == 0x49444154U)//IDAT chunk type check
                {
                    if (!existIDAT)
                    {
                        existIDAT = true;
                    }

                    // Rejects an IDAT whose declared length exceeds the bytes left, before
                    // allocating and reading it.
                    if (chunkLength > reader.BaseStream.Length - reader.BaseStream.Position)
                    {
                        return false;
                    }

                    // The cast to int becomes negative for lengths above int.MaxValue, making
                    // ReadBytes throw an exception this loop does not catch.
                    var chunkData = reader.ReadBytes((int)chunkLength);

                    var calcCheckSumForIDAT = ReadBin.ReadUInt32(reader, false);
                    if (Crc32.CalculateCrcForIDAT(chunkData) != calcCheckSumForIDAT)
                    {
                        return false;
                    }
                    // Every IDAT chunk is CRC-checked; other chunks are skipped without checking.
                    continue;
                }

                if (chunkType == 0x49454E44U)//IEND chunk type check
                {
                    return true;
                }

                // Skips the data plus its 4-byte CRC; the stream may end before IEND, which
                // returns false.
                reader.BaseStream.Seek(chunkLength + 4, SeekOrigin.Current);// 4 is skip CRC.
            }
            catch (EndOfStreamException eEx)
            {
                Belsarel.VI.Core.Logging.LogManager.Logger.Warning("EndOfStreamException", eEx);
                return false;
            }
        }

        // Reaching the end without IEND is invalid even if IDAT chunks were seen.
        return false;
    }

    /// <summary>
    /// Gets the count of component.
    /// </summary>
    /// <param name="colorType">The <see cref="PngColorType"/>.</param>
    /// <returns>The number of component.</returns>
    private static int GetComponentCount(PngColorType colorType)
    {
        switch (colorType)
        {
            case PngColorType.Grayscale:
            case PngColorType.IndexedColor:
                return 1;
            case PngColorType.RGB:
                return 3;
            case PngColorType.GrayscaleWithAlpha:
                return 2;
            case PngColorType.RGBA:
                return 4;
        }

        return 0;
    }
}
