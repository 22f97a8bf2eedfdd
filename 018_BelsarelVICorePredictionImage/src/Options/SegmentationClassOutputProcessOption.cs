/*
 * Per-class segmentation output option: a processing type, an upper/lower threshold pair with
 * labels, and minimum area, size and line-connection limits, each nullable so that unset can be
 * told apart from zero. The Default constants give their starting values, and Threshold
 * initializes its Upper and Lower from the two threshold constants.
 */
using System;

namespace Belsarel.VI.Core.Prediction.Image.Options
{
    [Serializable]
    public class SegmentationClassOutputProcessOption : ClassOutputProcessOption, ISegmentationClassOutputProcessOption
    {
        /// <summary>
        /// Upper and lower defaults are both 0.5.
        /// </summary>
        public const double DefaultUpperThreshold = 0.5;
        public const double DefaultLowerThreshold = 0.5;
        public const int DefaultMinimumTotalArea = 0;
        public const int DefaultMinimumSize = 0;
        public const int DefaultConnectLineRange = 5;
        public const int DefaultConnectLineAngle = 5;
        public SegmentationTaskOutputProcessType? Type { get; set; }
        public IThreshold Threshold { get; set; }
        public IThresholdLabel ThresholdLabel { get; set; }
        public int? MinimumTotalArea { get; }
        public int? MinimumSize { get; set; }
        public int? ConnectLineRange { get; }
        public int? ConnectLineAngle { get; }
    }
}
