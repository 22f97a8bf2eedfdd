/*
 * Checks contours against a range on their minimum line width as one shape-extraction step.
 * Process rejects a null list, asks the list to compute line widths, and then passes the stored
 * minimum, maximum and IsOutRange flag to CheckLineMinWidth. Any failure is logged and rethrown to
 * the caller.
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
    public class LineMinWidthShapeExtraction : IShapeExtraction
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

        public LineMinWidthShapeExtraction(double minLength, double maxLength, bool isOutRange)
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
                // This step computes widths itself before its check, so it does not rely on the
                // max-width or variance-width steps having run earlier in the list.
                contourList.CalculateLineWidth();
                contourList.CheckLineMinWidth(_MinLength, _MaxLength, _IsOutRange);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("LineMinWidthShapeExtraction.Process exception.", ex);
                throw;
            }
        }
    }
}
