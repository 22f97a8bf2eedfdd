/*
 * Approximates contours with polygons and checks the result against a length range. Process
 * rejects a null list and asks the list to build the approximation from LineCount and the
 * smoothing flag. It then runs the check with the same LineCount, the length bounds and
 * IsOutRange. Errors are logged and rethrown.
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
    public class PolygonApproximationShapeExtraction : IShapeExtraction
    {
        private int _LineCount;
        private double _MinLength;
        private double _MaxLength;

        private bool _IsSmoothing;
        private bool _IsOutRange;

        /// <summary>
        /// Serialized under the key "LineCount", while the other keys start in lowercase. Saved
        /// settings must use that exact key, or the value is left at its default on load.
        /// </summary>
        [DataMember(Name = "LineCount")]
        public int LineCount { get => _LineCount; set => _LineCount = value; }
        [DataMember(Name = "minLength")]
        public double MinLength { get => _MinLength; set => _MinLength = value; }
        [DataMember(Name = "maxLength")]
        public double MaxLength { get => _MaxLength; set => _MaxLength = value; }

        [DataMember(Name = "isSmoothing")]
        public bool IsSmoothing { get => _IsSmoothing; set => _IsSmoothing = value; }
        [DataMember(Name = "isOutRange")]
        public bool IsOutRange { get => _IsOutRange; set => _IsOutRange = value; }

        /// <summary>
        /// The arguments come as isOutRange and then isSmoothing, the reverse of the field
        /// declarations. Both are bools, so swapping them still compiles.
        /// </summary>
        public PolygonApproximationShapeExtraction(int lineCount, double minLength, double maxLength, bool isOutRange, bool isSmoothing)
        {
            _LineCount = lineCount;
            _MinLength = minLength;
            _MaxLength = maxLength;

            _IsOutRange = isOutRange;

            _IsSmoothing = isSmoothing;
        }

        public void Process(ContourList contourList)
        {
            if (contourList == null)
            {
                throw new ArgumentNullException(nameof(contourList));
            }

            try
            {
                // LineCount is passed to both calls, so the check uses the same line count that
                // built the approximation.
                contourList.CalculatePolygonApproximation(_LineCount, _IsSmoothing);
                contourList.CheckPolygonApproximation(_LineCount, _MinLength, _MaxLength, _IsOutRange);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("PolygonApproximationShapeExtraction.Process exception.", ex);
                throw;
            }
        }
    }
}
