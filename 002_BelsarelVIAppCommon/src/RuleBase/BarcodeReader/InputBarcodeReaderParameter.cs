using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;

namespace Belsarel.VI.App.Common.RuleBase.BarcodeReader
{
    public class InputBarcodeReaderParameter : BarcodeReaderParameter
    {
        /// <summary>
        /// Starts unconfigured with BarcodeReaderMethod.Null, leaving the method for the user to
        /// choose.
        /// </summary>
        public InputBarcodeReaderParameter() : base(BarcodeReaderMethod.Null, 0)
        {
        }
    }
}
