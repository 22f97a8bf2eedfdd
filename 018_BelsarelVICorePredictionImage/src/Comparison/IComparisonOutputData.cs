/*
 * Image-processing output of a comparison step, tagged with its ComparisonType and released
 * through Dispose.
 */
using Belsarel.VI.Core.Data;
using System;

namespace Belsarel.VI.Core.Prediction.Image.Comparison;
public interface IComparisonOutputData : IImageProcessingOutput, IDisposable
{
    ComparisonType ComparisonType { get; }
}
