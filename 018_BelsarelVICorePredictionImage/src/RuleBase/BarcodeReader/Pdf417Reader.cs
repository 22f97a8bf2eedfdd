/*
 * Runs PDF417 detection as a serializable BarcodeReaderBase. Process hands the image directly to a
 * Pdf417Decoder when ResizeSize is null or 1. Otherwise it decodes the image from
 * CreateResizeImage and scales the found box by ResizeSize. Only the base settings are serialized;
 * the decoder is recreated when deserializing.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Licensing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader.Decoder;



#pragma warning disable IDE1006
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader
{
    /// <summary>
    /// Pdf417Readerのクラスです。
    /// </summary>
    [Serializable]
    [DataContract]
    public class Pdf417Reader : BarcodeReaderBase
    {
        /// <summary>
        /// 内部デコーダーです。
        /// </summary>
        [NonSerialized]
        [IgnoreDataMember]
        Pdf417Decoder decoder;



        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="resizeSize"></param>
        /// <param name="isFinish"></param>
        public Pdf417Reader(int? resizeSize, bool isFinish) : base(resizeSize, isFinish)
        {
            decoder = new Pdf417Decoder();
        }



        /// <summary>
        /// 判定処理です。
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public override BarcodeDecodeOutput Process(IImage image)
        {
            try
            {
                // Both null and 1 skip resizing; for example, ResizeSize 3 takes the branch below.
                if (ResizeSize == null || ResizeSize == 1) { return decoder.Decode(image); }

                // Disposing the resized image after decoding is harmless to the result, which
                // keeps only type, text and box.
                using (var resizeImage = CreateResizeImage(image))
                {
                    var output = decoder.Decode(resizeImage);
                    // Output is checked before BoundingBox is touched. PDF_417 results get a
                    // non-null all-zero box, so Scaling never meets null.
                    if (ResizeSize != null && output != null) { output.BoundingBox.Scaling((double)ResizeSize); }
                    return output;
                }
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("[DORLAVIO] Process関数でエラーが発生しました。", ex, false);
                // A bare throw keeps the stack trace. Decoder failures already come back as null,
                // so errors here come from null checks, conversion, resizing or scaling.
                throw;
            }
        }



        /// <summary>
        /// OnDeserializingです。
        /// </summary>
        /// <param name="context"></param>
        [OnDeserializing]
        void OnDeserializing(StreamingContext context)
        {
            // Deserialization skips the constructor and the field is not serialized, so the
            // decoder is built again here.
            decoder = new Pdf417Decoder();
        }
    }
}
#pragma warning restore IDE1006
