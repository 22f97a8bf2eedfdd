/*
 * Immutable input for the barcode rule: the image to read, tagged with RuleBaseType.BarcodeReader
 * so the rule list can recognise it.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader
{
    public class BarcodeReaderInputData : IRuleBaseInputData
    {
        private readonly RuleBaseType _RuleBaseType;
        private readonly IImage _Image;

        public RuleBaseType RuleBaseType => this._RuleBaseType;
        public IImage Image => this._Image;
        public BarcodeReaderInputData(IImage image)
        {
            _RuleBaseType = RuleBaseType.BarcodeReader;
            _Image = image;
        }
    }
}
