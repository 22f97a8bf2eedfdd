/*
 * Per-class detection output option that adds an optional score threshold and an optional minimum
 * size, both nullable so an unset value stays distinct from zero.
 */
using System;

namespace Belsarel.VI.Core.Prediction.Image.Options
{
    [Serializable]
    public class DetectionClassOutputProcessOption : ClassOutputProcessOption, IDetectionClassOutputProcessOption
    {
        public double? Threshold { get; set; }
        public int? MinimumSize { get; set; }
    }
}
