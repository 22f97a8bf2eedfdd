/*
 * Reads Code 93 symbols: Process decodes the image, or a copy shrunk by ResizeSize whose box is
 * then scaled by that factor, through a Code93Decoder and returns its output or null. Failures are
 * logged and rethrown.
 */
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader.Decoder;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader
{
    [System.Serializable]
    [DataContract]
    public class Code93Reader : BarcodeReaderBase
    {
        [NonSerialized]
        [IgnoreDataMember]
        private Code93Decoder _Code93Decoder;

        public Code93Reader(int? resizeSize, bool isFinish) : base(resizeSize, isFinish)
        {
            _Code93Decoder = new Code93Decoder();
        }

        public override BarcodeDecodeOutput Process(IImage image)
        {
            try
            {
                // Null or 1 means no shrinking, so the caller's image is decoded directly and no
                // copy is made.
                if (ResizeSize is null or 1)
                {
                    return _Code93Decoder.Decode(image);
                }
                using var resizeImage = CreateResizeImage(image);
                var result = _Code93Decoder.Decode(resizeImage);
                if (ResizeSize is not null && result is not null)
                {
                    result.BoundingBox.Scaling((double)ResizeSize);
                }
                return result;
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error(nameof(Code93Reader), ex);
                throw;
            }
        }
        /// <summary>
        /// Deserialization does not run the constructor and the decoder field is not serialized, so
        /// it is rebuilt here; without it Process would fail on a loaded reader.
        /// </summary>
        [System.Runtime.Serialization.OnDeserializing]
        private void AfterDeserialize(StreamingContext context)
        {
            _Code93Decoder = new Code93Decoder();
        }
    }
}
