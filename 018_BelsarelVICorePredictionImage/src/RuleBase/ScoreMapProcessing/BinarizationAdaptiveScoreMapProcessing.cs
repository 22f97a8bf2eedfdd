/*
 * Applies adaptive thresholding to a score map as one processing step. The constructor or the
 * data-contract properties set the threshold type, the inversion flag, the block size and C.
 * Process rejects a null map, forwards these four values in that order to the map's
 * AdaptiveThreshold, and logs then rethrows any error.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing
{
    [Serializable]
    [DataContract]
    public class BinarizationAdaptiveScoreMapProcessing : IScoreMapProcessing
    {
        private AdaptiveThresholdType _AdaptiveThresholdType;

        private bool _Inverse;

        /// <summary>
        /// Neither value is checked here, so any limits AdaptiveThreshold places on them show up as
        /// its exceptions, which Process logs and rethrows.
        /// </summary>
        private int _BlockSize;
        private double _C;

        [DataMember(Name = "adaptiveThresholdType")]
        public AdaptiveThresholdType AdaptiveThresholdType { get => _AdaptiveThresholdType; set => _AdaptiveThresholdType = value; }
        [DataMember(Name = "inverse")]
        public bool Inverse { get => _Inverse; set => _Inverse = value; }

        [DataMember(Name = "blockSize")]
        public int BlockSize { get => _BlockSize; set => _BlockSize = value; }
        [DataMember(Name = "c")]
        public double C { get => _C; set => _C = value; }

        /// <summary>
        /// The parameter order matches the AdaptiveThreshold call: type, inverse, block size, C.
        /// </summary>
        public BinarizationAdaptiveScoreMapProcessing(AdaptiveThresholdType adaptiveThresholdType, bool inverse, int blockSize, double c)
        {
            _AdaptiveThresholdType = adaptiveThresholdType;

            _Inverse = inverse;

            _BlockSize = blockSize;
            _C = c;
        }

        public void Process(IImage scoreMap, IImage image = null)
        {
            if (scoreMap == null)
            {
                throw new ArgumentNullException(nameof(scoreMap));
            }

            try
            {
                scoreMap.AdaptiveThreshold(_AdaptiveThresholdType, _Inverse, _BlockSize, _C);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("BinarizationAdaptiveScoreMapProcessing.Process exception.", ex);

                throw;
            }
        }
    }
}
