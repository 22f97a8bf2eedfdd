/*
 * Turns an image into a binary image by adaptive thresholding, converting it to one channel first
 * when needed. The threshold method, inversion flag, block size and constant C are serializable
 * settings read each time Process runs. The caller's image object is changed in place rather than
 * a new one returned.
 */
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    [Serializable]
    [DataContract]
    public class BinarizationAdaptiveImageProcessing : IImageProcessing
    {
        private AdaptiveThresholdType _AdaptiveThresholdType;
        [DataMember(Name = "adaptiveThresholdType")]
        public AdaptiveThresholdType AdaptiveThresholdType
        {
            get => _AdaptiveThresholdType;
            set => _AdaptiveThresholdType = value;
        }

        private bool _Inverse;
        [DataMember(Name = "inverse")]
        public bool Inverse
        {
            get => _Inverse;
            set => _Inverse = value;
        }

        /// <summary>
        /// Neighbourhood size handed to the adaptive threshold; it is stored without validation, so
        /// any constraint on it is enforced only when AdaptiveThreshold runs.
        /// </summary>
        private int _BlockSize;
        [DataMember(Name = "blockSize")]
        public int BlockSize
        {
            get => _BlockSize;
            set => _BlockSize = value;
        }

        private double _C;
        [DataMember(Name = "c")]
        public double C
        {
            get => _C;
            set => _C = value;
        }

        public BinarizationAdaptiveImageProcessing(AdaptiveThresholdType adaptiveThresholdType, bool inverse, int blockSize, double c)
        {
            _AdaptiveThresholdType = adaptiveThresholdType;
            _Inverse = inverse;
            _BlockSize = blockSize;
            _C = c;
        }

        public void Process(IImage image)
        {
            if (image is null)
            {
                throw new ArgumentNullException("image");
            }

            try
            {
                // Any image whose channel count is not exactly 1 is grayscaled in place before
                // thresholding, so a multi-channel input leaves this step as a single-channel
                // binary image.
                if (image.ChannelNum != 1)
                {
                    image.GrayscaledImage();
                }

                image.AdaptiveThreshold(_AdaptiveThresholdType, _Inverse, _BlockSize, _C);
            }
            catch (Exception ex)
            {
                // Failures from either the grayscale conversion or the threshold are logged here
                // and rethrown unchanged.
                Logging.LogManager.Logger.Error("Failed to run a Binarization Adaptive image process.", ex);

                throw;
            }
        }
    }
}
