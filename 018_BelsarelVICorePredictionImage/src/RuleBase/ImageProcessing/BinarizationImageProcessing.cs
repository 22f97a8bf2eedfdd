/*
 * Binarizes an image in place with either a fixed threshold or an automatically chosen one, after
 * reducing it to a single channel. IsAutoThreshold selects the path each time Process runs, so
 * Threshold is ignored whenever that flag is true but is still kept and serialized.
 */
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    [Serializable]
    [DataContract]
    public class BinarizationImageProcessing : IImageProcessing
    {        
        private double _Threshold;
        [DataMember(Name = "threshold")]
        public double Threshold
        {
            get => _Threshold;
            set=> _Threshold = value;
        }

        private bool _Inverse;
        [DataMember(Name = "inverse")]
        public bool Inverse
        {
            get => _Inverse;
            set => _Inverse = value;
        }

        private bool _IsAutoThreshold;
        [DataMember(Name = "isAutoThreshold")]
        public bool IsAutoThreshold
        {
            get => _IsAutoThreshold;
            set => _IsAutoThreshold = value;
        }

        public BinarizationImageProcessing(double threshold, bool inverse,bool isAutoThreshold)
        {
            _Threshold = threshold;
            _Inverse = inverse;
            _IsAutoThreshold = isAutoThreshold;
        }

        public void Process(IImage image)
        {
            if (image is null)
            {
                throw new ArgumentNullException("image");
            }

            try
            {
                // The grayscale step changes the caller's image, so after this processing the
                // image is single-channel even though only thresholding was asked for.
                if (image.ChannelNum != 1)
                {
                    image.GrayscaledImage();
                }

                // With auto thresholding only Inverse is passed; with a fixed threshold, for
                // example Threshold 128 and Inverse false, both values go to Threshold unchanged.
                if (IsAutoThreshold)
                {
                    image.ThresholdAuto(Inverse);
                }
                else
                {
                    image.Threshold(Threshold, Inverse);
                }
            }
            catch (Exception ex)
            {
                // Errors from either step are logged once and rethrown with their original stack
                // trace.
                Logging.LogManager.Logger.Error("Failed to run a Binarization image process.", ex);

                throw;
            }
        }
    }
}
