/*
 * Keystone correction source: Points (0), BinarizeImage (1) or Mask (2).
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;

public enum KeystoneCorrectionInputType
{
    Points,
    BinarizeImage,
    Mask,
}
