/*
 * Maps each BarcodeReaderMethod to a category. Qr, DataMatrix, Aztec, Maxi and Pdf417 count as
 * two-dimensional, the nine linear symbologies as one-dimensional, and Input stays in its own
 * category.
 */
using System;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader
{
    public static class BarcodeReaderMethodExtend
    {
        /// <summary>
        /// バーコードリーダーの種類を取得する。
        /// </summary>
        /// <param name="barcodeReaderMethod">バーコードリーダー手法</param>
        public static BarcodeReaderCategoryType GetCategoryType(this BarcodeReaderMethod barcodeReaderMethod)
        {
            switch (barcodeReaderMethod)
            {
                case BarcodeReaderMethod.Input:
                    return BarcodeReaderCategoryType.Input;

                case BarcodeReaderMethod.Qr:
                case BarcodeReaderMethod.DataMatrix:
                case BarcodeReaderMethod.Aztec:
                case BarcodeReaderMethod.Maxi:
                case BarcodeReaderMethod.Pdf417:
                    return BarcodeReaderCategoryType.TwoDimension;

                case BarcodeReaderMethod.Ean8:
                case BarcodeReaderMethod.Ean13:
                case BarcodeReaderMethod.Code39:
                case BarcodeReaderMethod.Code93:
                case BarcodeReaderMethod.Code128:
                case BarcodeReaderMethod.Itf:
                case BarcodeReaderMethod.CodaBar:
                case BarcodeReaderMethod.UpcA:
                case BarcodeReaderMethod.UpcE:
                    return BarcodeReaderCategoryType.OneDimension;
            }

            // Any value not listed above falls through to this exception, such as a newly added
            // method or an undefined integer cast to the enum. A new method therefore needs a case
            // here.
            throw new NotImplementedException("not Implemented Method=" + barcodeReaderMethod);
        }
    }
}
