/*
 * Looks up the text of a PNG tEXt chunk by keyword, walking the chunk list from the start of the
 * file. Missing files, paths without a .png extension and absent keywords all give string.Empty.
 */
using System;
using System.IO;
using System.Text;

namespace Belsarel.VI.App.Common.Utility
{
  public static class PngImageMetadata
  {
    private const string TextChunkID = "tEXt";
    private const string EndChunkID = "IEND";

    private const char TextChunkSeparator = '\0';

    public static bool IsTextChunkDataExists(string imagePath, string chunkKeyword, string chunkText)
    {
      // Because lookup failures also return string.Empty, an empty chunkText counts as present for
      // any file that lacks the keyword.
      return GetTextChunkData(imagePath, chunkKeyword) == chunkText;
    }

    public static string GetTextChunkData(string imagePath, string chunkKeyword)
    {
      if (string.IsNullOrEmpty(imagePath))
      {
        return string.Empty;
      }

      if (File.Exists(imagePath) == false)
      {
        return string.Empty;
      }

      if (ImageUtils.DetermineImageFormat(imagePath) != ImageFileType.Png)
      {
        return string.Empty;
      }

      using FileStream fs = new FileStream(imagePath, FileMode.Open, FileAccess.Read);
      using BinaryReader reader = new BinaryReader(fs);
      // Skips the 8-byte PNG signature. Each chunk that follows has a 4-byte big-endian length, a
      // 4-byte type, the data and a 4-byte CRC.
      reader.BaseStream.Seek(8, SeekOrigin.Begin);

      bool isChunkEndReached = false;
      while(isChunkEndReached == false)
      {
        byte[] bufLength = reader.ReadBytes(4);
        // The bytes are reversed because PNG lengths are big-endian, while BitConverter reads in
        // the machine's order, which is little-endian on x86 and x64.
        Array.Reverse(bufLength);
        int chunkDataLength = BitConverter.ToInt32(bufLength, 0);
        string chunkID = Encoding.UTF8.GetString(reader.ReadBytes(4));
        if (chunkID == TextChunkID && chunkDataLength > 0)
        {
          byte[] chunkData = reader.ReadBytes(chunkDataLength);
          string[] data = Encoding.UTF8.GetString(chunkData).Split(TextChunkSeparator);
          // tEXt data is the keyword, a NUL, then the text. Text containing further NULs splits
          // into more than two parts and is not matched.
          if (data.Length == 2 && data[0] == chunkKeyword)
          {
            return data[1];
          }
        }
        else
        {
          reader.BaseStream.Seek(chunkDataLength, SeekOrigin.Current);
        }
        // Skips the CRC; the chunk data was already consumed, either by the read or by the seek
        // above.
        reader.BaseStream.Seek(4, SeekOrigin.Current);

        if (chunkID == EndChunkID)
        {
          isChunkEndReached = true;
        }
      }

      return string.Empty;
    }
  }
}
