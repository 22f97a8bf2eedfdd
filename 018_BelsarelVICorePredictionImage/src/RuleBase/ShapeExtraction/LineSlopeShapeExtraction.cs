/*
 * Checks contours against a slope range as one shape-extraction step. Process has the list compute
 * line slopes, then calls CheckLineSlope with the stored minimum, maximum and IsOutRange flag.
 * Failures are logged and rethrown.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction
{
    [Serializable]
    [DataContract]
    public class LineSlopeShapeExtraction : IShapeExtraction
    {
        private double _MinSlope;
        private double _MaxSlope;

        private bool _IsOutRange;

        [DataMember(Name = "minSlope")]
        public double MinSlope { get => _MinSlope; set => _MinSlope = value; }
        [DataMember(Name = "maxSlope")]
        public double MaxSlope { get => _MaxSlope; set => _MaxSlope = value; }

        [DataMember(Name = "isOutRange")]
        public bool IsOutRange { get => _IsOutRange; set => _IsOutRange = value; }

        public LineSlopeShapeExtraction(double minSlope, double maxSlope, bool isOutRange)
        {
            _MinSlope = minSlope;
            _MaxSlope = maxSlope;

            _IsOutRange = isOutRange;
        }

        public void Process(ContourList contourList)
        {
            // A null list raises NullReferenceException here, with the parameter name as its
            // message text. Callers that catch by exception type must expect that type.
            if (contourList == null)
            {
                throw new NullReferenceException(nameof(contourList));
            }

            try
            {
                // Slopes are computed on each call, before CheckLineSlope receives the stored
                // bounds.
                contourList.CalculateLineSlope();
                contourList.CheckLineSlope(_MinSlope, _MaxSlope, _IsOutRange);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("LineSlopeShapeExtraction.Process exception.", ex);
                throw;
            }
        }
    }
}
