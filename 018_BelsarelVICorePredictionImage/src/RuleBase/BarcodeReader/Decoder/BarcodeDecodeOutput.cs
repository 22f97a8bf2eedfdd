/*
 * Holds one decoded barcode as a read-only set of type, text and bounding box, built either from a
 * ZXing Result or from explicit values. The Result constructor maps the ZXing format to
 * BarcodeType with Convert and derives the box from the result points with
 * ConvertResultPointsToBox. QR, Aztec and Data Matrix get a box from those points, and the other
 * listed formats get an all-zero rectangle. Clone rebuilds the object through the explicit-value
 * constructor and clones the box.
 */
using System;
using System.Drawing;

using ZXing;
using ZXing.QrCode.Internal;

using Belsarel.VI.Core.Data;



namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader.Decoder
{
    /// <summary>
    /// BarcodeDecodeOutputのクラスです。
    /// </summary>
    public class BarcodeDecodeOutput
    {
        /// <summary>
        /// BarcodeTypeです。
        /// </summary>
        public BarcodeType BarcodeType { get { return barcodeType; } }

        /// <summary>
        /// Textです。
        /// </summary>
        public string Text { get { return text; } }

        /// <summary>
        /// BoundingBoxです。
        /// </summary>
        public IBoundingBox BoundingBox { get { return boundingBox; } }



        /// <summary>
        /// BarcodeDecodeOutputの内部型。
        /// ZXingの対象Barcode。
        /// </summary>
        private readonly BarcodeType barcodeType;

        /// <summary>
        /// BarcodeDecodeOutputの文字列。
        /// </summary>
        private readonly string text;



        /// <summary>
        /// BarcodeDecodeOutputのBounding Box。
        /// </summary>
        private readonly IBoundingBox boundingBox;



        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="result"></param>
        public BarcodeDecodeOutput(Result result)
        {
            if (result == null) { throw new ArgumentNullException($"[DORLAVIO] パラメーター`{nameof(result)}`がnullです。"); }

            // Convert runs first, so a format outside its fourteen cases throws
            // InvalidEnumArgumentException before any box is computed. Inside the decoders' try
            // blocks, that exception is logged and turned into null.
            barcodeType = Convert(result.BarcodeFormat);
            text = result.Text;
            boundingBox = ConvertResultPointsToBox(result);
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="barcodeType"></param>
        /// <param name="text"></param>
        /// <param name="boundingBox"></param>
        public BarcodeDecodeOutput(BarcodeType barcodeType, string text, IBoundingBox boundingBox)
        {
            // No checks are made here, so text and boundingBox may be null. Clone passes a null
            // box through this constructor unchanged.
            this.barcodeType = barcodeType;
            this.text        = text;
            this.boundingBox = boundingBox;
        }



        /// <summary>
        /// BarcodeFormatをBarcodeTypeに変換です。
        /// </summary>
        /// <param name="barcodeFormat"></param>
        /// <returns></returns>
        private static BarcodeType Convert(BarcodeFormat barcodeFormat)
        {
            // Maps fourteen ZXing formats one to one onto BarcodeType; any other format leaves the
            // switch and reaches the throw below.
            switch (barcodeFormat)
            {
                case BarcodeFormat.QR_CODE:
                    return BarcodeType.Qr;

                case BarcodeFormat.DATA_MATRIX:
                    return BarcodeType.DataMatrix;

                case BarcodeFormat.AZTEC:
                    return BarcodeType.Aztec;

                case BarcodeFormat.MAXICODE:
                    return BarcodeType.Maxi;

                case BarcodeFormat.PDF_417:
                    return BarcodeType.Pdf417;

                case BarcodeFormat.EAN_8:
                    return BarcodeType.Ean8;

                case BarcodeFormat.EAN_13:
                    return BarcodeType.Ean13;

                case BarcodeFormat.CODE_39:
                    return BarcodeType.Code39;

                case BarcodeFormat.CODE_93:
                    return BarcodeType.Code93;

                case BarcodeFormat.CODE_128:
                    return BarcodeType.Code128;

                case BarcodeFormat.ITF:
                    return BarcodeType.Itf;

                case BarcodeFormat.CODABAR:
                    return BarcodeType.CodaBar;

                case BarcodeFormat.UPC_A:
                    return BarcodeType.UpcA;

                case BarcodeFormat.UPC_E:
                    return BarcodeType.UpcE;
            }

            throw new System.ComponentModel.InvalidEnumArgumentException(barcodeFormat.ToString());
        }

        /// <summary>
        /// Resultの結果をIBoundingBoxに変換です。
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private static IBoundingBox ConvertResultPointsToBox(Result result)
        {
            // The branch depends only on the format. For example, a CODE_128 result yields
            // Rectangle 0,0,0,0 whatever points it carries.
            switch (result.BarcodeFormat)
            {
                case BarcodeFormat.QR_CODE:
                    {
                        // Just in case we add all finder patterns to make sure we include whole QR Code.

                        double l = double.MaxValue;
                        double t = double.MaxValue;
                        double r = double.MinValue;
                        double b = double.MinValue;
                        // s sums the module sizes and c counts the FinderPattern points; s divided
                        // by c is the average module size used for the margin.
                        float  s = 0;
                        int    c = 0;

                        // Every result point widens the extremes, including points that are not
                        // finder patterns, but only FinderPattern points feed the module-size
                        // average.
                        foreach (var point in result.ResultPoints)
                        {
                            l = Math.Min(l, point.X);
                            t = Math.Min(t, point.Y);
                            r = Math.Max(r, point.X);
                            b = Math.Max(b, point.Y);

                            var finderPattern = point as FinderPattern;
                            if (finderPattern != null)
                            {
                                s += finderPattern.EstimatedModuleSize;
                                c++;
                            }
                        }

                        // With no FinderPattern among the points, c stays 0 and s stays 0, so the
                        // margin below is zero and the bare extremes are used.
                        if (c != 0) { s /= c; }

                        // A finder pattern is seven modules wide, so 3.5 module sizes reach from a
                        // pattern centre to its outer edge. Example: finder points at (100,100),
                        // (200,100) and (100,200), each with module size 4, give l=100, t=100,
                        // r=200, b=200, s=4 and offset 14. The rectangle then spans 86,86 to
                        // 214,214.
                        double offset = s * 3.5; // To point to outside of qr code and cover also quite dark place.
                        l -= offset;
                        t -= offset;
                        r += offset;
                        b += offset;

                        // The double-to-int casts truncate toward zero, so fractional extremes
                        // lose their fraction; for example, 85.6 becomes 85.
                        return new BoundingBox() { Rect = Rectangle.FromLTRB((int)l, (int)t, (int)r, (int)b) };
                    }

                case BarcodeFormat.AZTEC:
                case BarcodeFormat.DATA_MATRIX:
                    {
                        // Unlike the QR branch, no margin is added here, so the box covers exactly
                        // the span of the result points.
                        double l = double.MaxValue;
                        double t = double.MaxValue;
                        double r = double.MinValue;
                        double b = double.MinValue;

                        foreach (var point in result.ResultPoints)
                        {
                            l = Math.Min(l, point.X);
                            t = Math.Min(t, point.Y);
                            r = Math.Max(r, point.X);
                            b = Math.Max(b, point.Y);
                        }

                        return new BoundingBox() { Rect = Rectangle.FromLTRB((int)l, (int)t, (int)r, (int)b) };
                    }

                case BarcodeFormat.MAXICODE:
                case BarcodeFormat.PDF_417:
                case BarcodeFormat.ITF:
                case BarcodeFormat.UPC_A:
                case BarcodeFormat.UPC_E:
                case BarcodeFormat.CODABAR:
                case BarcodeFormat.CODE_39:
                case BarcodeFormat.CODE_93:
                case BarcodeFormat.CODE_128:
                case BarcodeFormat.EAN_8:
                case BarcodeFormat.EAN_13:
                    {
                        // 一次元バーコードはタテ座標しか取得できないため、矩形で精査できない。これを避ける為BoundingBoxはとっておいて座標を全て0にします。
                        return new BoundingBox() { Rect = new Rectangle() };
                    }
            }

            // Formats outside the cases above get a null box.
            return null;
        }


        /// <summary>
        /// ディープコピーです。
        /// </summary>
        /// <returns></returns>
        public BarcodeDecodeOutput Clone()
        {
            // BarcodeType is a value and text is a string, so only the box needs its own Clone. A
            // null box stays null through the null-conditional call.
            return new BarcodeDecodeOutput(BarcodeType, text, BoundingBox?.Clone());
        }
    }
}
