/*
 * Maps a System.Drawing pixel format to a channel count. Named formats are listed explicitly, and
 * any other value is decoded from bits of its numeric code.
 */
using System.Drawing.Imaging;

namespace Belsarel.VI.App.Common.Utility
{
  public static class ImageTypeAnalyzer
  {
    public static int GetChannels(PixelFormat type)
    {
      switch (type)
      {
        case PixelFormat.Format1bppIndexed:
        case PixelFormat.Format4bppIndexed:
        case PixelFormat.Format8bppIndexed:
        case PixelFormat.Format16bppGrayScale:
          return 1;
        case PixelFormat.Format16bppRgb555:
        case PixelFormat.Format16bppRgb565:
        case PixelFormat.Format24bppRgb:
        case PixelFormat.Format48bppRgb:
          return 3;
        case PixelFormat.Format16bppArgb1555:
        case PixelFormat.Format32bppRgb:
        case PixelFormat.Format32bppArgb:
        case PixelFormat.Format32bppPArgb:
        case (PixelFormat)0x200F: // Format32bppCmyk, which System.Drawing.Common does not name
        case PixelFormat.Format64bppArgb:
        case PixelFormat.Format64bppPArgb:
          return 4;
        default:
          return GetChannelsByte((int)type);
      }
    }

    public static int GetChannelsByte(int type)
    {
      // Bits 18 and 19 each add one alpha channel, bit 20 makes the count size / 16, and bits 8 to
      // 15 give the bits per pixel. Example: 0x41800 has size 0x18 = 24, so 24 / 8 = 3 channels,
      // plus 1 for bit 18 gives 4. Without flags, size 8 gives 1 channel and size 16 gives 3.
      bool supportsAlpha = (type & (1 << 18)) != 0;
      bool supportsPreMultipliedAlpha = (type & (1 << 19)) != 0;
      bool indexed = (type & (1 << 20)) != 0;
      int size = (type >> 8) & 0xFF;
      int channels;

      if (indexed)
      {
        channels = size / 16;
      }
      else if (size <= 8)
      {
        channels = 1;
      }
      else if (size == 16)
      {
        channels = 3;
      }
      else
      {
        channels = size / 8;
      }

      if (supportsAlpha || supportsPreMultipliedAlpha)
      {
        channels = channels + 1;
      }

      return channels;
    }
  }
}
