namespace Belsarel.VI.App.Common.Utility.Jpeg;

/// <summary>
/// Represents a reader of JPEG-format.
/// </summary>
public class JpegReader : IImageReader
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

        // Skip SOI Marker
        reader.BaseStream.Seek(2, SeekOrigin.Begin);

        // Orientation equeals 1 means normal
        var orientatoin = 1;

        // Check if starts with 0xFF(1 byte).
        while (reader.ReadByte() == 0xff)
        {
            var markerid = reader.ReadByte();
            // The 16-bit length includes its own two bytes, so subtracting 2 leaves the payload
            // size used for skipping.
            var segmentLength = ReadBin.ReadUInt16(reader, false) - 2;
            if (markerid == 0xE1)
            {
                // Orientation found in APP1 is kept only if a frame marker follows; the position
                // is restored to the segment end afterwards.
                orientatoin = ReadExifOrientation(reader, segmentLength);
            }
            else if (markerid == 0xC0 || markerid == 0xC2)// Baseline DCT or Progressive DCT
            {
                var bitDepth = reader.ReadByte();
                var height = ReadBin.ReadUInt16(reader, false);
                var width = ReadBin.ReadUInt16(reader, false);
                var channels = reader.ReadByte();

                // The first frame header wins, and orientation from APP1 segments after it is
                // ignored.
                return new ImageInformation(width, height, channels, bitDepth, (ExifOrientation)orientatoin);
            }
            else
            {
                reader.BaseStream.Seek(segmentLength, SeekOrigin.Current);
            }
        }

        throw new InvalidDataException("The parsed binary reader is not JPEG format.");
    }

    /// <summary>
    /// Determines whether the data of the specified stream is in supported image format.
    /// </summary>
    /// <param name="reader"><see cref="BinaryReader"/>.</param>
    /// <returns><c>true</c> if the data of specified stream is in supported image format; otherwise, <c>false</c>.</returns>
    public bool Validation(BinaryReader reader)
    {
        // Check
        if (reader == null)
        {
            throw new ArgumentNullException(nameof(reader));
        }

        // Reads from the current position, so the caller must start at the first byte.
        return ReadBin.ReadUInt16(reader, false) == 0xFFD8;
    }

    /// <summary>
    /// Reads the exif orientation form given location.
    /// </summary>
    /// <param name="reader"><see cref="BinaryReader"/>.</param>
    /// <param name="segmentLength">APP1 segment length. Used for restoring position.</param>
    /// <returns>Orientation value.</returns>
    private static int ReadExifOrientation(BinaryReader reader, int segmentLength)
    {
        long position = reader.BaseStream.Position;

        try
        {
            //Exif header
            // Move to "Exif" ASCII characters
            var exifHeader = reader.ReadInt32();
            // ReadInt32 is little-endian, so this matches the ASCII bytes "Exif".
            if (exifHeader != 0x66697845)
            {
                return 1;
            }

            // Skip 0x0000
            reader.BaseStream.Seek(2, SeekOrigin.Current);
            // "II" marks little-endian TIFF data; anything else is treated as big-endian.
            var isLittleEndian = reader.ReadUInt16() == 0x4949;

            // Skip 0x002A
            reader.BaseStream.Seek(2, SeekOrigin.Current);

            var offset = ReadBin.ReadUInt32(reader, isLittleEndian);
            // The offset counts from the TIFF header start and we are 8 bytes past it, hence the
            // subtraction.
            reader.BaseStream.Seek(offset - 8, SeekOrigin.Current);//step 0th ifd

            //Move to Tag count
            var count = ReadBin.ReadUInt16(reader, isLittleEndian);

            for (int i = 0; i < count; i++)
            {
                var tag = ReadBin.ReadUInt16(reader, isLittleEndian);

                //if orientation
                if (tag != 0x0112)
                {
                    // Each IFD entry is 12 bytes; with the 2-byte tag already read, 10 remain.
                    reader.BaseStream.Seek(10, SeekOrigin.Current);//tag+format+count+1
                }
                else
                {
                    var data = GetData(reader, isLittleEndian);
                    if (data.Length < 2)
                    {
                        break;
                    }
                    // Orientation is a SHORT by the Exif spec (2 bytes); a LONG value is read too.
                    return data.Length == 2 ? BitConverter.ToUInt16(data, 0) : (int)BitConverter.ToUInt32(data, 0);
                }
            }

            return 1;
        }
        finally
        {
            // Reset Position
            reader.BaseStream.Seek(segmentLength + position, SeekOrigin.Begin);
        }
    }

    /// <summary>
    /// Reads the data of exif. 
    /// </summary>
    /// <param name="reader"><see cref="BinaryReader"/>.</param>
    /// <param name="isLittleEndian">The flag of endian.</param>
    /// <returns>The byte array of exif data.</returns>
    /// <exception cref="InvalidDataException">The format of data cannot be handled. End of process. </exception>
    private static byte[] GetData(BinaryReader reader, bool isLittleEndian = true)
    {
        var dataType = GetDataType(reader, isLittleEndian);
        var valueCount = ReadBin.ReadUInt32(reader, isLittleEndian);
        if (valueCount != 1)
        {
            // Skips the value field so the entry is fully consumed before throwing.
            reader.BaseStream.Seek(4, SeekOrigin.Current);
            throw new InvalidDataException("This data have multiple values, that is not supported on \"Belsarel.VI.App.Common.Utility.Jpeg.JpegReader\".");
        }

        int unitByteCount;
        switch (dataType)
        {
            case ExifDataType.BYTE:
                unitByteCount = 1;
                break;
            case ExifDataType.SHORT:
                unitByteCount = 2;
                break;
            case ExifDataType.LONG:
                unitByteCount = 4;
                break;
            default:
                reader.BaseStream.Seek(4, SeekOrigin.Current);
                throw new InvalidDataException("This format cannot be handled for the property of \"Belsarel.VI.App.Common.Utility.Jpeg.JpegReader\".");
        }

        var bytes = ReadBin.ReadBytes(reader, unitByteCount, isLittleEndian);
        // The value field is always 4 bytes; this skips the unused remainder after a 1 or 2 byte
        // value.
        reader.BaseStream.Seek(4 - unitByteCount, SeekOrigin.Current);

        return bytes;
    }

    /// <summary>
    /// Reads the data type from TIFF header.
    /// </summary>
    /// <param name="reader"><see cref="BinaryReader"/>.</param>
    /// <param name="isLittleEndian">Whether the order of endian is littl e.</param>
    /// <returns>The type of data on <see cref="ExifDataType"/></returns>
    private static ExifDataType GetDataType(BinaryReader reader, bool isLittleEndian = true)
    {
        return (ExifDataType)ReadBin.ReadUInt16(reader, isLittleEndian);
    }
}
