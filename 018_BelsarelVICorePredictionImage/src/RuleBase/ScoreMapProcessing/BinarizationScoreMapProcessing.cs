/*
 * Binarizes a score map with either a fixed or an automatic threshold. Process rejects a null map,
 * then uses IsAutoThreshold to choose between ThresholdAuto and Threshold, and passes the Inverse
 * flag to either one. Failures are logged and rethrown.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing
{
    [Serializable]
    [DataContract]
    public class BinarizationScoreMapProcessing : IScoreMapProcessing
    {
        private double _Threshold;

        private bool _Inverse;

        private bool _IsAutoThreshold;

        [DataMember(Name = "threshold")]
        public double Threshold { get => _Threshold; set => _Threshold = value; }

        [DataMember(Name = "inverse")]
        public bool Inverse { get => _Inverse; set => _Inverse = value; }

        [DataMember(Name = "isAutoThreshold")]
        public bool IsAutoThreshold { get => _IsAutoThreshold; set => _IsAutoThreshold = value; }

        public BinarizationScoreMapProcessing(double threshold, bool inverse, bool isAutoThreshold)
        {
            _Threshold = threshold;
            _Inverse = inverse;

            _IsAutoThreshold = isAutoThreshold;
        }

        public void Process(IImage scoreMap, IImage image = null)
        {
            if (scoreMap == null)
            {
                throw new ArgumentNullException(nameof(scoreMap));
            }

            try
            {
                // When IsAutoThreshold is true, the stored Threshold is not read. For example,
                // threshold 0.5 with auto on calls only ThresholdAuto(Inverse).
                if (IsAutoThreshold)
                {
                    scoreMap.ThresholdAuto(Inverse);
                }
                else
                {
                    scoreMap.Threshold(Threshold, Inverse);
                }
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("BinarizationScoreMapProcessing.Process exception.", ex);

                // A bare throw keeps the original exception and stack trace, so callers still see
                // the failure after it is logged.
                throw;
            }
        }
    }
}
