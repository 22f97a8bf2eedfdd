/*
 * A pair of double bounds, Upper and Lower.
 */
namespace Belsarel.VI.Core.Prediction.Image.Options;

public interface IThreshold
{
    double Upper { get; }

    double Lower { get; }
}
