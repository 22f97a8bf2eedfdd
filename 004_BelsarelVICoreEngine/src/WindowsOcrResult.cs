using System.Collections.Generic;

namespace Belsarel.VI.Core.Engine;

/// <summary>
/// Text found in one image by <see cref="WindowsTextDetector"/>.
/// </summary>
public class WindowsOcrResult
{
    public IReadOnlyList<WindowsOcrLine> Lines { get; set; }
}
