/*
 * Barcode categories: Input (0), OneDimension (1) and TwoDimension (2).
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;

public enum BarcodeReaderCategoryType
{
    Input,
    OneDimension,
    TwoDimension
}
