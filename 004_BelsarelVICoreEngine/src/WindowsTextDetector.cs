using System;
using System.Threading.Tasks;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Engine;

/// <summary>
/// Text recognizer for one language, backed by the operating system's text recognition.
/// No recognizer is present in this build, so recognition reports that it is not supported.
/// </summary>
public class WindowsTextDetector
{
    /// <summary>
    /// Language the recognizer reads.
    /// </summary>
    public string LanguageName { get; }

    public WindowsTextDetector(string languageName)
    {
        LanguageName = languageName ?? throw new ArgumentNullException(nameof(languageName));
    }

    /// <summary>
    /// Reads the text lines of an image.
    /// </summary>
    public Task<WindowsOcrResult> PredictAsync(IImage image)
    {
        if (image == null)
        {
            throw new ArgumentNullException(nameof(image));
        }
        return Task.FromException<WindowsOcrResult>(new PlatformNotSupportedException($"No text recognizer for '{LanguageName}' is available on this system."));
    }
}
