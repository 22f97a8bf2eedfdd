/*
 * Checks contours against a range on their maximum line width as one shape-extraction step.
 * Process rejects a null list, has the list compute line widths, then calls CheckLineMaxWidth with
 * the stored bounds and the IsOutRange flag. Errors are logged and rethrown. The settings come
 * from the constructor or, after loading, from the data-contract properties.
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
    public class LineMaxWidthShapeExtraction : IShapeExtraction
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

        public LineMaxWidthShapeExtraction(double minLength, double maxLength, bool isOutRange)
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
                // Widths are recomputed on every call, just before the check. The min-width and
                // variance-width steps make this same call on the list they receive.
                contourList.CalculateLineWidth();
                contourList.CheckLineMaxWidth(_MinLength, _MaxLength, _IsOutRange);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("LineMaxWidthShapeExtraction.Process exception.", ex);
                throw;
            }
        }
    }
}
