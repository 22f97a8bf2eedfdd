/*
 * Kinds of detailed output value; None is 0, so a field left at its default reads as None.
 */
namespace Belsarel.VI.Core.Prediction.Image.Output;

public enum DetailedOutputDataType
{
    None,
    OCRResult,
    BarcodeResult,
    BlobWidth,
    BlobHeight,
    BlobArea,
    BlobCount,
    BlobXPosition,
    BlobYPosition,
    Classification,
    ScriptIOOutput,
    ShapeExtractionContourLength,
}
