/*
 * Runs the ZXing Code 128 reader over an image. The image is checked, converted to a BinaryBitmap
 * by the base class and decoded; the result is wrapped in a BarcodeDecodeOutput, or null is
 * returned when nothing is read.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using ZXing;
using ZXing.OneD;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader.Decoder
{
    /// <summary>
    /// Code128のクラスです。
    /// </summary>
    public class Code128Decoder : BarcodeDecoder
    {
        /// <summary>
        /// 内部Reader。
        /// </summary>
        private readonly ZXing.OneD.Code128Reader _reader;



        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public Code128Decoder()
        {
            _reader = new ZXing.OneD.Code128Reader();
        }



        /// <summary>
        /// Decodeです。
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public override BarcodeDecodeOutput Decode(IImage image)
        {
            if (image == null) { throw new System.ArgumentNullException($"[DORLAVIO] パラメーター`{nameof(image)}`がnullです。"); }

            // The bitmap is created before the try, so a conversion failure propagates instead of
            // being logged here.
            var bin = ConvertImageToBinaryBitmap(image);

            try
            {
                var result = _reader.decode(bin);
                // Building the output can throw for an unmapped format. Because that happens
                // inside the try, it also ends as a logged null.
                return result != null ? new BarcodeDecodeOutput(result) : null;
            }
            catch (System.Exception ex)
            {
                LogManager.Logger.Error("[DORLAVIO] 判定処理中にエラーが発生しました。", ex, false);
                return null;
            }
        }
    }
}
