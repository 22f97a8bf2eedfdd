/*
 * Reads raw bytes and unsigned integers from a BinaryReader in either byte order, for header
 * parsers such as TiffReader. Little-endian is the default and maps straight to BinaryReader,
 * which always reads little-endian.
 */
using System;
using System.IO;
using System.Linq;

namespace Belsarel.VI.App.Common.Utility
{
  public static class ReadBin
  {
    public static byte[] ReadBytes(BinaryReader reader, int size, bool isLittleEndian = true)
    {
      if (reader == null)
      {
        throw new ArgumentNullException("Reader is invalid.");
      }

      if (isLittleEndian == true)
      {
        return reader.ReadBytes(size);
      }
      else
      {
        // For big-endian data the whole block is reversed, so a multi-byte field must be read with
        // a size equal to its width; a size of 1 is unaffected.
        return reader.ReadBytes(size).Reverse().ToArray();
      }
    }

    public static ushort ReadUInt16(BinaryReader reader, bool isLittleEndian = true)
    {
      if (reader == null)
      {
        throw new ArgumentNullException("Reader is invalid.");
      }

      if (isLittleEndian == true)
      {
        return reader.ReadUInt16();
      }
      else
      {
        // Example: big-endian bytes 0x12 0x34 are reversed to 0x34 0x12, which BitConverter on a
        // little-endian machine reads as 0x1234. A short read near the end of the stream makes
        // BitConverter throw instead of returning a partial value.
        byte[] buffer = reader.ReadBytes(2);
        Array.Reverse(buffer);
        return BitConverter.ToUInt16(buffer, 0);
      }
    }

    public static uint ReadUInt32(BinaryReader reader, bool isLittleEndian = true)
    {
      if (reader == null)
      {
        throw new ArgumentNullException("Reader is invalid.");
      }

      if (isLittleEndian == true)
      {
        return reader.ReadUInt32();
      }
      else
      {
        byte[] buffer = reader.ReadBytes(4);
        Array.Reverse(buffer);
        return BitConverter.ToUInt32(buffer, 0);
      }
    }

    public static ulong ReadUInt64(BinaryReader reader, bool isLittleEndian = true)
    {
      if (reader == null)
      {
        throw new ArgumentNullException("Reader is invalid.");
      }

      if (isLittleEndian == true)
      {
        return reader.ReadUInt64();
      }
      else
      {
        byte[] buffer = reader.ReadBytes(8);
        Array.Reverse(buffer);
        return BitConverter.ToUInt64(buffer, 0);
      }
    }
  }
}
