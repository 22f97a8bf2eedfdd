/*
 * Runs text recognition through a language-specific WindowsTextDetector and turns each recognized
 * line into a detector output item. The language is fixed at construction, and Load builds the
 * recognizer from it. Predict then handles images one at a time, blocking on each async call. It
 * applies the same error-correction table used by TextDetectorUtils and keeps the uncorrected text
 * alongside it. Load must run before Predict, since the recognizer field stays null until then.
 */
namespace Belsarel.VI.Core.Engine;

using System;
using Data;
using System.Collections.Generic;
using System.Linq;
using Serialization;
using System.Runtime.Serialization;

[DataContract]
public class WindowsImageTextDetector : ImagePredictor
{
    #region Public Properties

    [DataMember(Name = "targetLanguageName")]
    public string TargetLanguageName
    {
        get => field;
        private set => field = value;
    }

    /// <summary>
    /// Gets or sets the dictionary of error corrections.
    /// </summary>
    [DataMember(Name = "errorCorrections")]
    public Dictionary<string, string> ErrorCorrections
    {
        get => field;
        private set => field = value;
    }

    #endregion

    #region Private Properties

    private WindowsTextDetector? _predictor;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="WindowsImageTextDetector"/> class.
    /// </summary>
    /// <param name="errorCorrections">The error corrections.</param>
    public WindowsImageTextDetector(string languageName, IReadOnlyDictionary<string, string>? errorCorrections = null) :
        base(ImagePredictorType.TextDetection)
    {
        this.TargetLanguageName = languageName ?? throw new ArgumentNullException(nameof(languageName));
        this.ErrorCorrections = errorCorrections != null ? errorCorrections.Select(i => i).ToDictionary(p => p.Key, p => p.Value) : null;
    }

    /// <summary>
    /// Loads the image predictor.
    /// </summary>
    /// <param name="runtimeLocation">The runtime location.</param>
    /// <param name="device">The device.</param>
    /// <param name="pythonPath">The path to the Python executable.</param>
    public override void Load(string runtimeLocation, string device = "", string? pythonPath = null)
    {
        // The runtimeLocation, device and pythonPath arguments are ignored, and each call replaces
        // any earlier recognizer with a new one.
        _predictor = new WindowsTextDetector(this.TargetLanguageName);
    }

    public override IList<IImagePredictorOutput> Predict(IReadOnlyList<IImage> images)
    {
        if (images == null)
        {
            throw new ArgumentNullException(nameof(images));
        }
        var results = new List<IImagePredictorOutput>();

        foreach (IImage image in images)
        {
            // Blocking on Result makes recognition sequential: one image finishes before the next
            // starts.
            var output = _predictor!.PredictAsync(image).Result;
            var items = new List<IImageTextDetectorOutputItem>();
            // A null result still adds an output with no items, so results keep one entry per
            // input image, in the same order.
            if (output != null)
            {
                foreach (var line in output.Lines)
                {
                    // The recognizer supplies no confidence or rotation here, so every line gets
                    // score 1 and angle 0.
                    var item = new ImageTextDetectorOutputItem(
                        TextDetectorUtils.CorrectText(line.Text, this.ErrorCorrections),
                        line.Text,
                            new BoundingBox { Rect = line.Rect, Angle = 0 }, 1);
                    items.Add(item);
                }
            }

            results.Add(new ImageTextDetectorOutput(image, items));
        }

        return results;
    }
}
