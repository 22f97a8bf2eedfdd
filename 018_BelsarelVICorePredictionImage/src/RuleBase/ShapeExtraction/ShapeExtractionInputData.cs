/*
 * Carries the contour list and an optional source image from
 * ShapeExtractionDataList.CreateInputData to its Process, tagged with the ShapeExtract rule type.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction
{
    public class ShapeExtractionInputData : IRuleBaseInputData
    {
        private readonly RuleBaseType _RuleBaseType;

        private ContourList _ContourList;
        private IImage _InputImage;


        public RuleBaseType RuleBaseType => _RuleBaseType;
        public ContourList ContourList => _ContourList;
        public IImage InputImage => _InputImage;

        /// <summary>
        /// The inputImage argument may stay null. The rule type is fixed here, and callers cannot
        /// set it.
        /// </summary>
        public ShapeExtractionInputData(ContourList contourList, IImage inputImage = null)
        {
            _RuleBaseType = RuleBaseType.ShapeExtract;

            _ContourList = contourList;
            _InputImage = inputImage;
        }
    }
}
