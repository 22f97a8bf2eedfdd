/*
 * Measures the roundness of contours and checks it against a rate range as one shape-extraction
 * step. RoundnessCenterType goes to the calculation, while MinRate, MaxRate and IsOutRange go to
 * CheckRoundness, which runs next on the same list. A null list is rejected, and any failure is
 * logged and rethrown.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Diagnosis;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.RuleBase;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction
{
    [Serializable]
    [DataContract]
    public class RoundnessShapeExtraction : IShapeExtraction
    {
        private double _MinRate;
        private double _MaxRate;

        private bool _IsOutRange;
        /// <summary>
        /// Used only by the calculation call and never passed to the check.
        /// </summary>
        private RoundnessCenterType _RoundnessCenterType;


        [DataMember(Name = "minRate")]
        public double MinRate { get => _MinRate; set => _MinRate = value; }
        [DataMember(Name = "maxRate")]
        public double MaxRate { get => _MaxRate; set => _MaxRate = value; }

        [DataMember(Name = "isOutRange")]
        public bool IsOutRange { get => _IsOutRange; set => _IsOutRange = value; }
        [DataMember(Name = "roundnessCenterType")]
        public RoundnessCenterType RoundnessCenterType { get => _RoundnessCenterType; set => _RoundnessCenterType = value; }

        public RoundnessShapeExtraction(double minRate, double maxRate, bool isOutRange, RoundnessCenterType roundnessCenterType)
        {
            _MinRate = minRate;
            _MaxRate = maxRate;

            _IsOutRange = isOutRange;
            _RoundnessCenterType = roundnessCenterType;
        }

        public void Process(ContourList contourList)
        {
            if (contourList == null)
            {
                throw new ArgumentNullException(nameof(contourList));
            }

            try
            {
                // Roundness is recomputed on every call with the configured center type. Two
                // roundness steps with different center types therefore each run their own
                // calculation before their check.
                contourList.CalculateRoundness(_RoundnessCenterType);
                contourList.CheckRoundness(_MinRate, _MaxRate, _IsOutRange);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("RoundnessShapeExtraction.Process exception.", ex);
                throw;
            }
        }
    }
}
