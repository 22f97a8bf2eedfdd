/*
 * Score map method groups with Input at 0; BlackAndWhite is 2 here against 4 in the image category
 * enum.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

public enum ScoreMapProcessingCategoryType
{
    Input,
    BlurFilter,
    BlackAndWhite,
    EdgeExtraction,
    Size,
    DilationAndErosion,
    NoiseRemoval,
    RegionAnalysis,
}
