/*
 * Applies a bilateral filter to an image in place, using the neighbourhood size and the two sigma
 * values held in its settings. The settings are stored under fixed data-contract names, which are
 * the keys used when they are serialized and read back.
 */
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    [Serializable]
    [DataContract]
    public class BilateralImageProcessing : IImageProcessing
    {        
        private int _D;
        [DataMember(Name = "d")]
        public int D
        {
            get => _D;
            set => _D = value;
        }

        private double _SigmaSpace;
        [DataMember(Name = "sigmaSpace")]
        public double SigmaSpace
        {
            get => _SigmaSpace;
            set => _SigmaSpace = value;
        }

        private double _SigmaColor;
        [DataMember(Name = "sigmaColor")]
        public double SigmaColor
        {
            get => _SigmaColor;
            set => _SigmaColor = value;
        }

        public BilateralImageProcessing(int d, double sigmaSpace, double sigmaColor)
        {
            _D = d;
            _SigmaSpace = sigmaSpace;
            _SigmaColor = sigmaColor;
        }

        public void Process(IImage image)
        {
            if (image is null)
            {
                throw new ArgumentNullException("image");
            }

            try
            {
                // The three settings are passed straight through with no range checks here, so an
                // invalid value surfaces only as an exception from the filter call.
                image.BilateralFilter(_D, _SigmaSpace, _SigmaColor);
            }
            catch (Exception ex)
            {
                Logging.LogManager.Logger.Error("Failed to run a Bilateral image process.", ex);

                // A bare throw rethrows the original exception with its stack trace after it has
                // been logged, so callers still see the filter's own error.
                throw;
            }
        }
    }
}
