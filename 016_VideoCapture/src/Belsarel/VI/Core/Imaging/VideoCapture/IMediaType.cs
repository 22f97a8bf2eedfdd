using System;

namespace Belsarel.VI.Core.Imaging.VideoCapture
{
  /// <summary>
  /// Represents a video capture device's supported media type (e.g. FHD, 30FPS, RGB32).
  /// </summary>
  public interface IMediaType : IDisposable
  {
    /// <summary>
    /// Returns media's pixel format.
    /// </summary>
    PixelFormat PixelFormat { get; }

    /// <summary>
    /// Returns media's frame width.
    /// </summary>
    int FrameWidth { get; }

    /// <summary>
    /// Returns media's frame height.
    /// </summary>
    int FrameHeight { get; }

    /// <summary>
    /// Returns media's frame rate.
    /// </summary>
    double FrameRate { get; }

    /// <summary>
    /// Returns textual representation of the instance. (this value is intended for displaying text,
    /// and does not substitute for structured data).
    /// </summary>
    string Description { get; }
  }
}
