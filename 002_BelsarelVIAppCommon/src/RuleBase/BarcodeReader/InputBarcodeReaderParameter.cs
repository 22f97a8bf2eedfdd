using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;

namespace Belsarel.VI.App.Common.RuleBase.BarcodeReader
{
    public class InputBarcodeReaderParameter : BarcodeReaderParameter
    {
        /// <summary>
        /// Starts as the input step (BarcodeReaderMethod.Input), leaving the method for the user to
        /// choose.
        /// </summary>
        public InputBarcodeReaderParameter() : base(BarcodeReaderMethod.Input, 0)
        {
        }
    }
}
