/*
 * Barcode symbologies numbered from Qr at 0; casting to or from BarcodeReaderMethod by number is
 * off by one, so Ean8 here (5) is Pdf417 (5) there.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader.Decoder;

//https://github.com/micjahn/ZXing.Net
public enum BarcodeType
{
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
