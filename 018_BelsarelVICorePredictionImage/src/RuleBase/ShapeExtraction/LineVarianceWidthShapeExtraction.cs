/*
 * Checks contours against a range on the variance of their line width as one shape-extraction
 * step. Process rejects a null list, has the list compute line widths, then passes the stored
 * bounds and the IsOutRange flag to CheckLineVarianceWidth. Errors are logged and rethrown.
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
    public class LineVarianceWidthShapeExtraction : IShapeExtraction
    {
        private double _MinLength;
        private double _MaxLength;

        private bool _IsOutRange;

        [DataMember(Name = "minLength")]
        public double MinLength { get => _MinLength; set => _MinLength = value; }
        [DataMember(Name = "maxLength")]
        public double MaxLength { get => _MaxLength; set => _MaxLength = value; }

        [DataMember(Name = "isOutRange")]
        public bool IsOutRange { get => _IsOutRange; set => _IsOutRange = value; }

        public LineVarianceWidthShapeExtraction(double minLength, double maxLength, bool isOutRange)
        {
            _MinLength = minLength;
            _MaxLength = maxLength;

            _IsOutRange = isOutRange;
        }

        public void Process(ContourList contourList)
        {
            if (contourList == null)
            {
                throw new ArgumentNullException(nameof(contourList));
            }

            try
            {
                // Like the max-width and min-width steps, this step recomputes line widths itself,
                // so it does not depend on those steps having run before it.
                contourList.CalculateLineWidth();
                contourList.CheckLineVarianceWidth(_MinLength, _MaxLength, _IsOutRange);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("LineVarianceWidthShapeExtraction.Process exception.", ex);
                throw;
            }
        }
    }
}
