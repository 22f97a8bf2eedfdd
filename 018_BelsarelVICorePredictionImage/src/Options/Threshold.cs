/*
 * Upper and lower score thresholds, both starting at 0.5 from the segmentation class option's
 * default constants.
 */
using System;

namespace Belsarel.VI.Core.Prediction.Image.Options
{
    [Serializable]
    public class Threshold : IThreshold
    {
        public double Upper { get; set; } = SegmentationClassOutputProcessOption.DefaultUpperThreshold;
        public double Lower { get; set; } = SegmentationClassOutputProcessOption.DefaultLowerThreshold;
    }
}
