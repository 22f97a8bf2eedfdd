using System;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Imaging.VideoCapture
{
  /// <summary>
  /// Manages available devices and software-version-dependent operations.
  /// </summary>
  public interface IDeviceManager : IDisposable
  {
    /// <summary>
    /// Returns a list that contains devices that found when <see cref="Initialize"/> method is called.
    /// </summary>
    IList<IDevice> Devices { get; }

    /// <summary>
    /// Finds avaliable devices.
    /// </summary>
    void Initialize();
  }
}
