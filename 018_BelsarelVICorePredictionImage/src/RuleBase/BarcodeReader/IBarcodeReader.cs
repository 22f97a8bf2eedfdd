/*
 * Barcode reading step: Process decodes an image into a BarcodeDecodeOutput; ResizeSize is null
 * when unset, and IsFinish is a flag.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader.Decoder;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;

public interface IBarcodeReader
{
    int? ResizeSize { get; }

    bool IsFinish { get; }

    BarcodeDecodeOutput Process(IImage image);
}
