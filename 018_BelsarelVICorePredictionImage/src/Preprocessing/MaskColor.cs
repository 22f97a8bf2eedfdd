/*
 * Mask colour choices; the default value 0 is Transpose, while None is 3.
 */
namespace Belsarel.VI.Core.Prediction.Image.Preprocessing;

public enum MaskColor
{
    Transpose,
    Black,
    White,
    None,
}
