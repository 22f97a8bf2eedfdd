/*
 * Transforms an image within a bounding box, with an optional mask image.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;

public interface IImageTransformation
{
    void Process(IImage image, IBoundingBox boundingBox, IImage maskImage = null);
}
