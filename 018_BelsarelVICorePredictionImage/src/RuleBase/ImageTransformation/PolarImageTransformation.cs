/*
 * Warps an image into polar form in place, around a centre and radius taken either from stored
 * settings or from the largest blob of a mask image. The output size is the input size, so the
 * image keeps its dimensions. In Manual mode the stored centre is in full-frame coordinates and is
 * shifted by the bounding-box origin; in Auto mode the centroid from the mask is passed on without
 * any shift.
 */
using Belsarel.VI.Core.Data;
using System.Drawing;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation
{
    [Serializable]
    [DataContract]
    public class PolarImageTransformation : IImageTransformation
    {
        private PolarInputType _PolarInputType;
        [DataMember(Name = "polarInputType")]
        public PolarInputType PolarInputType
        {
            get => _PolarInputType;
            set => _PolarInputType = value;
        }

        private PointD _CenterPoint;
        [DataMember(Name = "centerPoint")]
        public PointD CenterPoint
        {
            get => _CenterPoint;
            set => _CenterPoint = value;
        }

        private double _Radius;
        [DataMember(Name = "radius")]
        public double Radius
        {
            get => _Radius;
            set => _Radius = value;
        }

        private bool _IsInside;
        [DataMember(Name = "isInside")]
        public bool IsInside
        {
            get => _IsInside;
            set => _IsInside = value;
        }

        public PolarImageTransformation(PolarInputType polarInputType, PointD centerPoint, double radius, bool isInside)
        {
            _PolarInputType = polarInputType;
            _CenterPoint = centerPoint;
            _Radius = radius;
            _IsInside = isInside;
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
                // The target size is captured before warping so the polar output has the same
                // width and height as the input.
                var size = new Size(image.Width, image.Height);
                switch (_PolarInputType)
                {
                    case PolarInputType.Manual:
                        {
                            // Without a stored centre the image is left unchanged and no error is
                            // raised.
                            if (_CenterPoint is null)
                            {
                                return;
                            }

                            // For example, a centre at (300, 200) with the box at (250, 150)
                            // becomes (50, 50) inside the box.
                            var relativeCenterPoint = new PointD(_CenterPoint.X - boundingBox.X, _CenterPoint.Y - boundingBox.Y);

                            image.WarpPolarImage(size, relativeCenterPoint, _Radius, _IsInside);
                        }

                        break;

                    case PolarInputType.Auto:
                        {
                            // A missing mask or a mask with no components cannot supply a centre,
                            // so either case is reported as an invalid-parameter error rather than
                            // skipped.
                            var blobs = maskImage?.GetConnectedComponetBlobs();
                            if (blobs is null || !blobs.Any())
                            {
                                throw new BelsarelException(BelsarelExceptionType.InvalidParameterError);
                            }

                            // The largest area is found first and the first blob with that area is
                            // taken, so on a tie the earlier blob in the returned order wins.
                            var maxArea = blobs.Max(a => a.Area);
                            var maxBlob = blobs.First(a => a.Area == maxArea);

                            var centerPoint = maxBlob.Centroid;
                            // Radius is half the mean of width and height: a 40 by 60 blob gives
                            // (40 + 60) * 0.25 = 25.
                            var radius = (maxBlob.Width + maxBlob.Height) * 0.25;

                            image.WarpPolarImage(size, centerPoint, radius, _IsInside);
                        }

                        break;

                    // Unknown input types are rejected with the enum value's name, then logged and
                    // rethrown by the catch below.
                    default:
                        throw new ArgumentOutOfRangeException(_PolarInputType.ToString());
                }
            }
            catch (Exception ex)
            {
                Logging.LogManager.Logger.Error("Failed to run a Polar Image image transformation.", ex);
                throw;
            }
        }
    }
}
