/*
 * Barcode symbologies with Input at 0, so each one is one higher than its BarcodeType namesake, as
 * with Qr at 1 against 0.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;

public enum BarcodeReaderMethod
{
    Input,
    Qr,
    DataMatrix,
    Aztec,
    Maxi,
    Pdf417,
    Ean8,
    Ean13,
    Code39,
    Code93,
    Code128,
    Itf,
    CodaBar,
    UpcA,
    UpcE,
}
