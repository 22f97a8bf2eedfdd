/*
 * Adjusts an image's brightness and contrast in place from two serializable settings, logging and
 * rethrowing any failure of the adjustment.
 */
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    [Serializable]
    [DataContract]
    public class BrightnessAndContrastImageProcessing : IImageProcessing
    {
        private double _Contrast;
        [DataMember(Name = "contrast")]
        public double Contrast
        {
            get => _Contrast;
            set => _Contrast = value;
        }

        private double _Brightness;
        [DataMember(Name = "brightness")]
        public double Brightness
        {
            get => _Brightness;
            set => _Brightness = value;
        }

        /// <summary>
        /// The constructor takes brightness before contrast, while ConvertBrightnessAndContrast
        /// below takes contrast first; keep both orders in mind when changing either signature.
        /// </summary>
        public BrightnessAndContrastImageProcessing(double brightness, double contrast)
        {
            _Brightness = brightness;
            _Contrast = contrast;
        }

        public void Process(IImage image)
        {
            if (image is null)
            {
                throw new ArgumentNullException("image");
            }

            try
            {
                // Both values go through unchecked, so their valid ranges are whatever the image
                // call accepts.
                image.ConvertBrightnessAndContrast(_Contrast, _Brightness);
            }
            catch (Exception ex)
            {
                Logging.LogManager.Logger.Error("Failed to run a Brightness and Contrast image process.", ex);

                throw;
            }
        }
    }
}
