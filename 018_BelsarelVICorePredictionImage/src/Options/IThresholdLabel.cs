/*
 * Three string labels, Upper, Lower and Middle, held next to an IThreshold in segmentation class
 * options.
 */
namespace Belsarel.VI.Core.Prediction.Image.Options;

public interface IThresholdLabel
{
    string Upper { get; }

    string Lower { get; }

    string Middle { get; }
}
