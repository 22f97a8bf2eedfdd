/*
 * Rotates a whole image by a stored angle and writes the result back into the same image object at
 * its original size. A bounding box spanning the full image carries the angle into
 * CreateRotatedImage, and the rotated copy is resized when its dimensions differ before being
 * pasted at the origin.
 */
using Belsarel.VI.Core.Data;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation
{
    [Serializable]
    [DataContract]
    public class RotationImageTransformation : IImageTransformation
    {
        private double _Angle;
        [DataMember(Name = "angle")]
        public double Angle
        {
            get => _Angle;
            set => _Angle = value;
        }

        public RotationImageTransformation(double angle)
        {
            _Angle = angle;
        }

        public void Process(IImage image, IBoundingBox boundingBox, IImage? maskImage = null)
        {
            if (image is null)
            {
                throw new ArgumentNullException("image");
            }
            if (boundingBox is null)
            {
                throw new ArgumentNullException("boundingBox");
            }

            try
            {
                // The rectangle starts at (0, 0) and covers the whole image, so the rotation is
                // applied to every pixel rather than to the caller's bounding box.
                var sourceBoundingBox = new BoundingBox()
                {
                    Rect = new(0, 0, image.Width, image.Height),
                    Angle = _Angle,
                };

                using var rotatedImage = image.CreateRotatedImage(sourceBoundingBox, false);

                // If the rotated copy comes back with other dimensions it is scaled to the input's
                // width and height, so pasting at (0, 0) covers the image exactly and a 640 by 480
                // image stays 640 by 480.
                if (rotatedImage.Width != image.Width || rotatedImage.Height != image.Height)
                {
                    rotatedImage.Resize(image.Width, image.Height);
                }

                // The copy is disposed by its using declaration only after this paste, so the
                // pixels are written back before it is released.
                image.PasteImage(rotatedImage, 0, 0);
            }
            catch (Exception ex)
            {
                Logging.LogManager.Logger.Error("Failed to run a Rotation image transformation.", ex);
                throw;
            }
        }
    }
}
