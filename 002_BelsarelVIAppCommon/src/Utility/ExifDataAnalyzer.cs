/*
 * Decides whether an EXIF orientation swaps an image's width and height; ImageInformation uses
 * this to report displayed dimensions.
 */
namespace Belsarel.VI.App.Common.Utility
{
  public static class ExifDataAnalyzer
  {
    /// <summary>
    /// ・ｽR・ｽ・ｽ・ｽ・ｽﾊ擾ｿｽ。ｽf・ｽ[・ｽ^・ｽﾙに摎ヌ會ｿｽqﾉ幢ｿｽ・ｽI・ｽﾈ包厄ｿｽ。ｽﾉゑｿｽl・ｽ・ｽﾔゑｿｽ・ｽﾜゑｿｽ・ｽB
    /// </summary>
    /// <param name="orientation"></param>
    /// <returns></returns>
    public static bool IsFlipChirality(ExifOrientation orientation)
    {
      // Only these four rotations by 90 or 270 degrees, flipped or not, exchange the axes; every
      // other value returns false.
      switch (orientation)
      {
        case ExifOrientation.Rotate90FlipX:
        case ExifOrientation.Rotate90:
        case ExifOrientation.Rotate270FlipX:
        case ExifOrientation.Rotate270:
          return true;
      }
      return false;
    }
  }
}
