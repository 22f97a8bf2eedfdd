/*
 * Kinds of prediction input; Image, value 0, is the only member.
 */
namespace Belsarel.VI.Core.Prediction.Image.Input;

public enum PredictInputFormat
{
    Image,
}
