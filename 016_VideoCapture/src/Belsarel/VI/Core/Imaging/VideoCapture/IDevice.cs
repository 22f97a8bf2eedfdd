using Belsarel.VI.Core.Data;
using System;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Imaging.VideoCapture
{
  /// <summary>
  /// Represents a video capture device.
  /// </summary>
  public interface IDevice : IImagingDevice, IDisposable
  {
    /// <summary>
    /// Returns a list that contains supported media types.
    /// </summary>
    IList<IMediaType> SupportedMediaTypes { get; }

    /// <summary>
    /// Sets current media type.
    /// </summary>
    /// <param name="mediaType">Same instance returned in <see cref="SupportedMediaTypes"/>.</param>
    void SetMediaType(IMediaType mediaType);

    /// <summary>
    /// Captures a single image synchronously.
    /// </summary>
    /// <param name="timeout">
    /// Timeout in milliseconds to receive an image. When it is 0, timeout will not be set.
    /// </param>
    /// <exception cref="TimeoutException">Timeout is occurred.</exception>
    /// <returns>
    /// The captured image. The image property is a volatile one, so you should copy this instance 
    /// (hint: use <see cref="CapturedImage.Clone()"/>) when storing the returned image.
    /// </returns>
    CapturedImage Capture(int timeout = 0);
  }
}
