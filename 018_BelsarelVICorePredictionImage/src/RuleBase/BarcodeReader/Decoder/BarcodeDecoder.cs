/*
 * Base for the per-format decoders. Each subclass implements Decode, and
 * ConvertImageToBinaryBitmap turns an IImage into the ZXing BinaryBitmap their readers consume.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using ZXing;
using ZXing.Common;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader.Decoder
{
    /// <summary>
    /// BarcodeDecoderのクラスです。
    /// </summary>
    public abstract class BarcodeDecoder : IBarcodeDecoder
    {
        /// <summary>
        /// Decodeです。
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public abstract BarcodeDecodeOutput Decode(IImage image);



        /// <summary>
        /// 入力画像をBinaryBitmapに変換です。
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        protected static BinaryBitmap ConvertImageToBinaryBitmap(IImage image)
        {
            if (image == null) { throw new System.ArgumentNullException($"[DORLAVIO] パラメーター`{nameof(image)}`がnullです。"); }

            byte[] data;

            // Single-channel images are used as they are. Any other channel count goes through a
            // grayscale image, which is disposed once its bytes have been read.
            if (image.ChannelNum == 1)
            {
                data = image.ToDataBytes();
            }
            else
            {
                using (var grayscaled = image.CreateGrayscaledImage())
                {
                    data = grayscaled.ToDataBytes();
                }
            }

            // The bytes are read as Gray8, one byte per pixel over Width by Height, and
            // HybridBinarizer then thresholds them to black and white.
            return new BinaryBitmap(new HybridBinarizer(new RGBLuminanceSource(data, image.Width, image.Height, RGBLuminanceSource.BitmapFormat.Gray8)));
        }
    }
}
