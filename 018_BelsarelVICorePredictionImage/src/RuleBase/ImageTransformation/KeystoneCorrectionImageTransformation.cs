/*
 * Applies a trapezoid correction to an image cut out by a bounding box, taking the guide for the
 * correction from one of three sources chosen by KeystoneCorrectionInputType. Points mode uses
 * four stored points in full-frame coordinates and moves them into the bounding box's coordinates;
 * BinarizeImage mode builds a thresholded image from the input and corrects from that; Mask mode
 * passes the caller's mask image. The image is changed in place, and errors from every mode are
 * logged and rethrown.
 */
using Belsarel.VI.Core.Data;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation
{
    [Serializable]
    [DataContract]
    public class KeystoneCorrectionImageTransformation : IImageTransformation
    {
        private KeystoneCorrectionInputType _KeystoneCorrectionInputType;
        [DataMember(Name = "keystoneCorrectionInputType")]
        public KeystoneCorrectionInputType KeystoneCorrectionInputType
        {
            get => _KeystoneCorrectionInputType;
            set => _KeystoneCorrectionInputType = value;
        }

        /// <summary>
        /// The serializer writes and reads this backing list directly while the Points view is
        /// excluded; the Points setter copies the incoming sequence with ToList, whereas the
        /// constructor keeps a reference to the caller's list.
        /// </summary>
        [DataMember(Name = "points")]
        private List<PointD> _Points;

        [IgnoreDataMember]
        public IReadOnlyList<PointD> Points
        {
            get => _Points;
            set => _Points = value.ToList();
        }

        /// <summary>
        /// Threshold, Inverse and IsAutoThreshold are read only in BinarizeImage mode, and
        /// Threshold only when IsAutoThreshold is false.
        /// </summary>
        private double _Threshold;

        [DataMember(Name = "threshold")]
        public double Threshold
        {
            get => _Threshold;
            set => _Threshold = value;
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


        public KeystoneCorrectionImageTransformation(KeystoneCorrectionInputType keystoneCorrectionInputType, List<PointD> points, double threshold, bool inverse, bool isAutoThreshold)
        {
            _KeystoneCorrectionInputType = keystoneCorrectionInputType;
            _Points = points;
            _Threshold = threshold;
            _Inverse = inverse;
            _IsAutoThreshold = isAutoThreshold;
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
                switch (_KeystoneCorrectionInputType)
                {
                    case KeystoneCorrectionInputType.Points:
                        {
                            // Anything other than exactly four points, including a null list,
                            // leaves the image untouched and returns without error.
                            if (_Points?.Count != 4)
                            {
                                return;
                            }

                            // Each point is truncated to integers for the containment test, so
                            // (10.7, 5.2) is checked as (10, 5); any one point outside the
                            // bounding box raises an invalid-parameter error instead of a
                            // correction.
                            if (_Points.All(a => boundingBox.Rect.Contains((int)a.X, (int)a.Y)))
                            {
                                // Points are moved into bounding-box coordinates by subtracting
                                // its origin: with the box at (100, 50), the point (120, 80)
                                // becomes (20, 30).
                                var relativePoints = _Points.Select(a => new PointD(a.X - boundingBox.X, a.Y - boundingBox.Y)).ToList();

                                image.CorrectTrapezoid(relativePoints);
                            }
                            else
                            {
                                throw new BelsarelException(BelsarelExceptionType.InvalidParameterError);
                            }
                        }

                        break;

                    case KeystoneCorrectionInputType.BinarizeImage:

                        // A single-channel image is thresholded into a new image, so the source
                        // pixels stay unchanged for the correction itself.
                        if (image.ChannelNum == 1)
                        {
                            if (IsAutoThreshold)
                            {
                                using var thresholdImage = image.CreateThresholdedImageAuto(Inverse);

                                image.CorrectTrapezoid(thresholdImage);
                            }
                            else
                            {
                                using var thresholdImage = image.CreateThresholdedImage(Threshold, Inverse);

                                image.CorrectTrapezoid(thresholdImage);
                            }
                        }
                        else
                        {
                            // For multi-channel input a grayscale copy is made and thresholded in
                            // place, so the original channels are kept and only the copy guides
                            // the correction; the copy is disposed when this block ends.
                            using var grayscaledImage = image.CreateGrayscaledImage();
                            if (IsAutoThreshold)
                            {
                                grayscaledImage.ThresholdAuto(Inverse);
                            }
                            else
                            {
                                grayscaledImage.Threshold(Threshold, Inverse);
                            }

                            image.CorrectTrapezoid(grayscaledImage);
                        }

                        break;

                    // This is the only mode that reads maskImage, and it is handed to
                    // CorrectTrapezoid as given.
                    case KeystoneCorrectionInputType.Mask:
                        image.CorrectTrapezoid(maskImage);

                        break;

                    // An enum value with no case here is rejected, with the value's name as the
                    // exception argument.
                    default:
                        throw new ArgumentOutOfRangeException(_KeystoneCorrectionInputType.ToString());
                }
            }
            catch (Exception ex)
            {
                // Errors from any mode, including the invalid-parameter error above, are logged
                // once and rethrown unchanged.
                Logging.LogManager.Logger.Error("Failed to run a Keystone Correction image transformation.", ex);
                throw;
            }
        }
    }
}
