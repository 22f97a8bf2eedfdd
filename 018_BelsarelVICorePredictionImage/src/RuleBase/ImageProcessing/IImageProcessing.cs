/*
 * Image processing step with a void return, so its effect lands on the image or on its own state.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

public interface IImageProcessing
{
    void Process(IImage image);
}
