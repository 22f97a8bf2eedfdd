/*
 * Score map held as read-only raw bytes with a double Scale; CreateImage returns it as an IImage,
 * and ImageId is assignable.
 */
using Belsarel.VI.Core.Data;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IScoreMap
{
    IReadOnlyCollection<byte> ImageBytes { get; }

    double Scale { get; }

    IImage CreateImage();

    string ImageId { get; set; }
}
