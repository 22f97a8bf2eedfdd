/*
 * Holds one segmentation annotation: a detect status, an optional mask file path, and a mask image
 * that loads lazily and that this object disposes. IsTrainable combines the status with
 * HasAnnotationImageRegion. HasAnnotationImageRegion reads the mask through AnnotationImage, so
 * the first check can load the image from disk. Assigning a different mask disposes the previous
 * one, and Dispose releases the current one once.
 */
using System.Linq;
using System.Drawing;
using System.IO;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;

namespace Belsarel.VI.App.Common
{
    public class SegmentationAnnotationData : AnnotationData
    {
        #region Overrides

        public override bool IsTrainable
        {
            get
            {
                // A None status is never trainable, whatever the mask holds.
                if (DetectStatus == DetectStatus.None)
                {
                    return false;
                }

                // Only Detect requires a non-blank mask; any other status that is not None counts
                // as trainable without looking at the mask.
                if (DetectStatus == DetectStatus.Detect && !HasAnnotationImageRegion)
                {
                    return false;
                }

                return true;
            }
        }

        #endregion

        #region Public properties

        public DetectStatus DetectStatus
        {
            get { return detectStatus; }
            set { detectStatus = value; }
        }

        public string AnnotationImageFilePath
        {
            get { return annotationImageFilePath; }
            set { annotationImageFilePath = value; }
        }

        public IImage AnnotationImage
        {
            get
            {
                // Loads at most once. After the first load the cached image is returned even if
                // AnnotationImageFilePath changes later. With no path or a missing file the getter
                // returns null.
                if (annotationImage == null && !string.IsNullOrEmpty(AnnotationImageFilePath) && File.Exists(AnnotationImageFilePath))
                {
                    annotationImage = new OpenCvImage(AnnotationImageFilePath);
                }

                return annotationImage;
            }
            set
            {
                // Reassigning the same instance does nothing, so that image stays alive. Any other
                // value disposes the old image, so callers must stop using the old one.
                if (annotationImage != value)
                {
                    annotationImage?.Dispose();
                    annotationImage = value;
                }
            }
        }

        public bool HasAnnotationImageRegion
        {
            get
            {
                // A mask counts as having a region only if some pixel exceeds 100. A mask whose
                // maximum is exactly 100 is treated as blank.
                if (AnnotationImage != null && AnnotationImage.Max() > 100)
                {
                    return true;
                }

                return false;
            }
        }

        public int? UseTrainingCount
        {
            get { return useTrainingCount; }
            set { useTrainingCount = value; }
        }

        #endregion

        #region Constructors

        public SegmentationAnnotationData()
            : base()
        {
            AnnotationType = TaskType.Segmentation;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Static helper that builds a new image of the given size; the result is not stored on any
        /// instance.
        /// </summary>
        public static IImage GetNullAnnotationImage(Size size)
        {
            return OpenCvImage.CreateZeroedImage(size, 1);
        }

        protected override void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls harmless, and the mask is released
            // only on the managed path (disposing true).
            if (!disposed)
            {
                if (disposing)
                {
                    annotationImage?.Dispose();
                    annotationImage = null;
                }

                disposed = true;
            }
        }

        #endregion

        #region Private fields

        private DetectStatus detectStatus = DetectStatus.None;
        private string annotationImageFilePath;
        private IImage annotationImage;
        private int? useTrainingCount = null;

        private bool disposed;

        #endregion
    }
}
