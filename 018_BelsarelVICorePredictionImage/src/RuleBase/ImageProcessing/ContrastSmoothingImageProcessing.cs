using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// Equalizes the image histogram in place to spread contrast. It has no settings.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ContrastSmoothingImageProcessing : IImageProcessing
    {
        public void Process(IImage image)
        {
            if (image is null)
            {
                throw new ArgumentNullException("image");
            }

            try
            {
                image.EqualizeHistImage();
            }
            catch (Exception ex)
            {
                Logging.LogManager.Logger.Error("Failed to run a Contrast Smoothing image process.", ex);

                throw;
            }
        }
    }
}
