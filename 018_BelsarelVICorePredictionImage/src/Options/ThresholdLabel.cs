/*
 * Text labels for a threshold's upper, lower and middle bands, defaulting to "Over", "Under" and
 * "Middle".
 */
using System;

namespace Belsarel.VI.Core.Prediction.Image.Options
{
    [Serializable]
    public class ThresholdLabel : IThresholdLabel
    {
        public string Upper { get; set; } = "Over";
        public string Lower { get; set; } = "Under";
        public string Middle { get; set; } = "Middle";
    }
}
