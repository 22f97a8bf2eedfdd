/*
 * Decodes an IImage into a BarcodeDecodeOutput.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader.Decoder;

public interface IBarcodeDecoder
{
    public BarcodeDecodeOutput Decode(IImage image);
}
