/*
 * Image processing method groups with Input at 0; BlackAndWhite is 4 here but 2 in
 * ScoreMapProcessingCategoryType, so map the two by name.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

public enum ImageProcessingCategoryType
{
    Input,
    BlurFilter,
    EmphasisFilter,
    ContrastAndBrightness,
    BlackAndWhite,
    EdgeExtraction,
    Size,
    BrightnessCorrection,
    DilationAndErosion,
    NoiseRemoval,
    RegionAnalysis,
}
