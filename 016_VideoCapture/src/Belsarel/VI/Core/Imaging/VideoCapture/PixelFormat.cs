namespace Belsarel.VI.Core.Imaging.VideoCapture
{
  /// <summary>
  /// Represents media format's pixel format.
  /// </summary>
  public enum PixelFormat
  {
    /// <summary>
    /// YUV 12-bit 4:2:0 (Server 2008/Vista or later)
    /// </summary>
    NV12 = 0,

    /// <summary>
    /// YUV 16-bit 4:2:2
    /// </summary>
    YUY2 = 1,

    /// <summary>
    /// YUV 12-bit 4:2:0 (Server XP/Vista)
    /// </summary>
    YV12 = 2,

    /// <summary>
    /// Parsing fails (unable to recognize pixel format).
    /// </summary>
    Unknown = 3,
  }
}
