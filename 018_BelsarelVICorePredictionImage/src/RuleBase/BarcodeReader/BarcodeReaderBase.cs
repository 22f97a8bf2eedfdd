/*
 * Common base for the barcode readers. It stores the serialized ResizeSize reduction factor and
 * the IsFinish stop flag, and provides CreateResizeImage, which subclasses call to make the shrunk
 * copy they decode.
 */
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader
{
    [System.Serializable]
    [DataContract]
    public abstract class BarcodeReaderBase : IBarcodeReader
    {
        private int? _ResizeSize;
        [DataMember(Name = "resizeSize")]
        public int? ResizeSize
        {
            get => _ResizeSize;
            protected set => _ResizeSize = value;
        }
        private bool _IsFinish;
        [DataMember(Name = "isFinish")]
        public bool IsFinish
        {
            get => _IsFinish;
            set => _IsFinish = value;
        }

        protected BarcodeReaderBase(int? resizeSize, bool isFinish)
        {
            _ResizeSize = resizeSize;
            _IsFinish = isFinish;
        }
        public abstract Decoder.BarcodeDecodeOutput Process(IImage image);

        protected IImage CreateResizeImage(IImage image)
        {
            if (image is null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            // With no factor, a full clone is returned, so the caller can always dispose whatever
            // comes back.
            if (!_ResizeSize.HasValue)
            {
                return image.Clone();
            }
            // ResizeSize is a divisor: 4 gives zoom 0.25, so 1000×750 becomes 250×187 (187.5
            // truncated). Max keeps each side at least 1; e.g. a width of 3 gives 0.75, then 1.
            double zoom = 1d / _ResizeSize.Value;
            var width = (int)Math.Max(image.Width * zoom, 1d);
            var height = (int)Math.Max(image.Height * zoom, 1d);
            return image.CreateResizedImage(width, height, ResizeMode.Area);
        }
    }
}
