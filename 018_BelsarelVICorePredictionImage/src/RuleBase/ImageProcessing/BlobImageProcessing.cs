/*
 * Filters the connected regions of an image by size and area and keeps only those that pass.
 * Process grayscales a multi-channel image, extracts connected components, narrows them through a
 * BlobList using either one overall size range or separate width and height ranges plus an area
 * range, and then rebuilds the image from the surviving blobs. The image is changed in place, and
 * every path that finishes without an exception ends with the same fixed threshold call.
 */
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    [Serializable]
    [DataContract]
    public class BlobImageProcessing : IImageProcessing
    {
        /// <summary>
        /// Chooses the size test: true reads MinSizeX/MaxSizeX and MinSizeY/MaxSizeY, false reads
        /// MinSize/MaxSize; the unused ranges are still stored and serialized.
        /// </summary>
        private bool _IsSeparatelySize;
        [DataMember(Name = "isSeparatelySize")]
        public bool IsSeparatelySize
        {
            get => _IsSeparatelySize;
            set => _IsSeparatelySize = value;
        }

        private int _MinSize;
        [DataMember(Name = "minSize")]
        public int MinSize
        {
            get => _MinSize;
            set => _MinSize = value;
        }

        private int _MaxSize;
        [DataMember(Name = "maxSize")]
        public int MaxSize
        {
            get => _MaxSize;
            set => _MaxSize = value;
        }

        private int _MinSizeX;
        [DataMember(Name = "minSizeX")]
        public int MinSizeX
        {
            get => _MinSizeX;
            set => _MinSizeX = value;
        }

        private int _MaxSizeX;
        [DataMember(Name = "maxSizeX")]
        public int MaxSizeX
        {
            get => _MaxSizeX;
            set => _MaxSizeX = value;
        }

        private int _MinSizeY;
        [DataMember(Name = "minSizeY")]
        public int MinSizeY
        {
            get => _MinSizeY;
            set => _MinSizeY = value;
        }

        private int _MaxSizeY;
        [DataMember(Name = "maxSizeY")]
        public int MaxSizeY
        {
            get => _MaxSizeY;
            set => _MaxSizeY = value;
        }

        /// <summary>
        /// The area range is applied in both size modes, after the size checks.
        /// </summary>
        private int _MinArea;
        [DataMember(Name = "minArea")]
        public int MinArea
        {
            get => _MinArea;
            set => _MinArea = value;
        }

        private int _MaxArea;
        [DataMember(Name = "maxArea")]
        public int MaxArea
        {
            get => _MaxArea;
            set => _MaxArea = value;
        }

        public BlobImageProcessing(bool isSeparatelySize, int minSize, int maxSize, int minSizeX, int maxSizeX, int minSizeY, int maxSizeY, int minArea, int maxArea)
        {
            _IsSeparatelySize = isSeparatelySize;
            _MinSize = minSize;
            _MaxSize = maxSize;
            _MinSizeX = minSizeX;
            _MaxSizeX = maxSizeX;
            _MinSizeY = minSizeY;
            _MaxSizeY = maxSizeY;
            _MinArea = minArea;
            _MaxArea = maxArea;
        }

        public void Process(IImage image)
        {
            if (image is null)
            {
                throw new ArgumentNullException("image");
            }

            try
            {
                // Only images with more than one channel are grayscaled here, whereas the
                // binarization steps test for a channel count other than 1.
                if (image.ChannelNum > 1)
                {
                    image.GrayscaledImage();
                }

                // Components are found before any of the image is rewritten, so blob positions and
                // sizes refer to the input pixels.
                var blobs = image.GetConnectedComponetBlobs(0.5);
                // With no components there is nothing to filter, so the image gets the same final
                // threshold as the other exits and processing stops.
                if (!blobs.Any())
                {
                    image.Threshold(1.1, false);

                    return;
                }

                // All Check calls below act on this one BlobList, and its Blobs collection is what
                // is tested for emptiness and pasted afterwards.
                var blobList = new BlobList(blobs);
                if (_IsSeparatelySize)
                {
                    blobList.CheckWidth(MinSizeX, MaxSizeX);
                    blobList.CheckHeight(MinSizeY, MaxSizeY);
                }
                else
                {
                    blobList.CheckSize(MinSize, MaxSize);
                }

                blobList.CheckArea(MinArea, MaxArea);
                // If every blob failed a check, the image ends the same way as when none were
                // found.
                if (!blobList.Blobs.Any())
                {
                    image.Threshold(1.1, false);

                    return;
                }

                // The paste image is built from the kept blobs before the threshold call rewrites
                // the image they came from; the using declaration disposes it when the try block
                // ends.
                using var pasteImage = image.GetBlobsImage(blobList.Blobs);
                image.Threshold(1.1, false);
                // ORs the kept blobs' pixels into the thresholded image, so a pixel set in either
                // image stays set.
                image.BitwiseOR(pasteImage);
            }
            catch (Exception ex)
            {
                Logging.LogManager.Logger.Error("Failed to run a Blob image process.", ex);

                throw;
            }
        }
    }
}
