/*
 * Turns rectangles found inside a processing buffer's region into new cropped outputs placed in
 * original-image coordinates. Subclasses implement Process and call the protected helpers.
 * CreateImageBoundingBoxes returns image-to-box pairs. CreateProcessingImageBuffersFromBlobs
 * builds buffers that carry a cropped image, a score map and an optional mask. CreateCropImage and
 * CreateCropMaskImage cut a possibly rotated box out of the buffer or the original image.
 * IsCropOriginalImage decides which image supplies the pixels, and the buffer box's angle decides
 * between plain offset arithmetic and the rotation helpers.
 */
namespace Belsarel.VI.Core.Prediction.Image.Preprocessing
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.Serialization;

    using Belsarel.VI.Core.Data;
    using Belsarel.VI.Core.Data.OpenCv;
    using Belsarel.VI.Core.Diagnosis;
    using Belsarel.VI.Core.Engine;
    using Belsarel.VI.Core.Logging;

    /// <summary>
    /// <para>Implements an image cropping processor.</para>
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class CropProcessor : ICropProcessor
    {
        /// <summary>
        /// <para>Specifies the overlapping limit threshold.</para>
        /// </summary>
        [IgnoreDataMember]
        protected const Double OverlappingLimitThreshold = 1.0;

        /// <summary>
        /// <para>Specifies the rotate threshold of mask images.</para>
        /// </summary>
        [IgnoreDataMember]
        public static readonly Double RotateThreshold = 0.25;

        /// <summary>
        /// <para>Gets the type of cropping processing.</para>
        /// </summary>
        [DataMember(Name = "isCropOriginalImage")]
        public Boolean IsCropOriginalImage { get; set; }

        /// <summary>
        ///  <para>Gets the type of cropping for image region.</para>
        /// </summary>
        [DataMember(Name = "cropType")]
        public CropType CropType { get; private set; }

        /// <summary>
        /// <para>Gets the maximum area crop size of processor.</para>
        /// </summary>
        public abstract Size? MaxAreaCropSize { get; }

        /// <summary>
        /// <para>Initializes the instance.</para>
        /// </summary>
        /// <param name="cropType">Specify the type of cropping.</param>
        /// <param name="isCropOriginalImage">Specify whether to crop the original image.</param>
        protected CropProcessor(CropType cropType, Boolean isCropOriginalImage)
        {
            // CropType has a private setter, so after construction only this constructor or the
            // data contract serializer assigns it. IsCropOriginalImage stays publicly settable and
            // is read on every helper call below, so changing it switches which image later crops
            // come from.
            CropType = cropType;

            IsCropOriginalImage = isCropOriginalImage;
        }

        /// <summary>
        /// <para>Creates a list of bounding boxes on image.</para>
        /// </summary>
        /// <param name="originalImage">Specify the original loaded image.</param>
        /// <param name="imageBuffer">Specify the processing image buffer.</param>
        /// <param name="rois">Specify the regions of interest.</param>
        /// <param name="isContain">Specify whether the bounding box should exist.</param>
        /// <returns>Returns a list of corresponding bounding boxes.</returns>
        protected Dictionary<IImage, IBoundingBox> CreateImageBoundingBoxes(
            IImage originalImage,
            ProcessingImageBuffer imageBuffer,
            IEnumerable<Rectangle> rois,
            Boolean isContain)
        {
            // Both images are checked before any branch runs; the ROIs are then used in
            // buffer-local coordinates, meaning relative to the top-left of
            // imageBuffer.BoundingBox.Rect.
            if (originalImage == null)
            {
                throw new ArgumentNullException(nameof(originalImage));
            }

            if (imageBuffer == null)
            {
                throw new ArgumentNullException(nameof(imageBuffer));
            }

            // When cropping from the original image, each ROI must be moved into original
            // coordinates. For example, an ROI at (10, 5) inside a buffer whose box starts at
            // (200, 100) is cut from the original at (210, 105).
            if (IsCropOriginalImage)
            {
                if (imageBuffer.BoundingBox.Angle == 0.0)
                {
                    // Each entry pairs a freshly cropped image, as the key, with its box, as the
                    // value. Nothing here disposes those images, so the caller owns them.
                    return rois.Select(a => new BoundingBox
                    {
                        Rect = new Rectangle(a.X + imageBuffer.BoundingBox.Rect.X, a.Y + imageBuffer.BoundingBox.Rect.Y, a.Width, a.Height),
                        Angle = 0.0

                    }).ToDictionary(a => originalImage.Crop(a.Rect), b => (IBoundingBox)b);
                }

                // For a rotated buffer, the buffer box region is cut once and each ROI is cropped
                // from that image in its local frame. Each ROI's box is mapped back through
                // CreateRotationRectangleBoundingBox. ToDictionary runs every Crop before the
                // using block disposes cropImage; a lazy query here would read a disposed image.
                using (var cropImage = originalImage.FastCrop(imageBuffer.BoundingBox))
                {
                    return rois.ToDictionary(a => cropImage.Crop(a), b => (IBoundingBox)imageBuffer.BoundingBox.CreateRotationRectangleBoundingBox(b));
                }
            }
            else
            {
                // Contained ROIs on an unrotated buffer are cut from the buffer's own image. Their
                // boxes are translated into original-image coordinates, like the other branches.
                if (isContain && imageBuffer.BoundingBox.Angle == 0.0)
                {
                    return rois.ToDictionary(a => imageBuffer.Image.Crop(a), b => (IBoundingBox)new BoundingBox { Rect = new Rectangle(b.X + imageBuffer.BoundingBox.Rect.X, b.Y + imageBuffer.BoundingBox.Rect.Y, b.Width, b.Height), Angle = 0.0 });
                }

                // Otherwise the pixels come from CreateCropImage with the buffer's own box, and
                // the box it reports is discarded because ROI boxes are derived from
                // imageBuffer.BoundingBox directly. The intermediate image is disposed once the
                // dictionary has been fully built.
                using (var cropImage = CreateCropImage(originalImage, imageBuffer, imageBuffer.BoundingBox, out _))
                {
                    // The angle picks the same two box mappings as the original-image branch: a
                    // plain translation when the angle is zero, and the rotation mapping
                    // otherwise.
                    return imageBuffer.BoundingBox.Angle == 0.0
                        ? rois.ToDictionary(a => cropImage.Crop(a), b => (IBoundingBox)new BoundingBox { Rect = new Rectangle(b.X + imageBuffer.BoundingBox.Rect.X, b.Y + imageBuffer.BoundingBox.Rect.Y, b.Width, b.Height), Angle = imageBuffer.BoundingBox.Angle })
                        : rois.ToDictionary(a => cropImage.Crop(a), b => (IBoundingBox)imageBuffer.BoundingBox.CreateRotationRectangleBoundingBox(b));
                }
            }
        }

        /// <summary>
        /// <para>Creates processing image buffer.</para>
        /// </summary>
        /// <param name="originalImage">Specify the original loaded image.</param>
        /// <param name="imageBuffer">Specify the processing image buffer.</param>
        /// <param name="rectangles">Specify the list of bounding rectangles.</param>
        /// <param name="isContain">Specify whether the image should be containing rectangles.</param>
        /// <param name="scoreMap">Specify the score map to crop.</param>
        /// <param name="className">Specify the class name of the mask.</param>
        /// <returns>Returns the list of cropped image buffers.</returns>
        /// <exception cref="ArgumentNullException"/>
        protected List<ProcessingImageBuffer> CreateProcessingImageBuffersFromBlobs(
            IImage originalImage,
            ProcessingImageBuffer imageBuffer,
            List<Rectangle> rectangles,
            Boolean isContain,
            IImage scoreMap,
            String className)
        {
            // All four reference inputs are required. rectangles is iterated in every branch, and
            // scoreMap supplies the single score crop that each new buffer carries.
            if (originalImage == null)
            {
                throw new ArgumentNullException(nameof(originalImage));
            }

            if (imageBuffer == null)
            {
                throw new ArgumentNullException(nameof(imageBuffer));
            }

            if (scoreMap == null)
            {
                throw new ArgumentNullException(nameof(scoreMap));
            }

            if (rectangles == null)
            {
                throw new ArgumentNullException(nameof(rectangles));
            }

            // Buffers are added in the same order as rectangles and returned to the caller, which
            // then owns their images, masks and score maps.
            var processingImageBuffers = new List<ProcessingImageBuffer>();

            // The original image's bounds, placed at the origin, decide whether a box can be
            // cropped from it or must be replaced by a zero-filled image of the box's size.
            var originalRect = new Rectangle(0, 0, originalImage.Width, originalImage.Height);

            // Every successful return path below calls Profiler.End with this id just before
            // returning.
            var pId = Profiler.GenerateID(nameof(CreateProcessingImageBuffersFromBlobs));

            Profiler.Start(pId);

            if (IsCropOriginalImage)
            {
                // Unrotated buffer, original-image source: each rectangle's box is the rectangle
                // shifted by the buffer box position, with angle 0. For example, rectangle (4, 6,
                // 20, 10) on a buffer box at (100, 50) gives box (104, 56, 20, 10).
                if (imageBuffer.BoundingBox.Angle == 0.0)
                {
                    foreach (var rectangle in rectangles)
                    {
                        // The three crops are tracked separately so the catch block can dispose
                        // whichever of them was created before a failure.
                        IImage? cropImage = null;
                        IImage? cropMaskImage = null;
                        IImage? cropScoreMap = null;

                        try
                        {
                            var boundingBox = new BoundingBox
                            {
                                Rect = new Rectangle(
                                    rectangle.X + imageBuffer.BoundingBox.Rect.X,
                                    rectangle.Y + imageBuffer.BoundingBox.Rect.Y,
                                    rectangle.Width,
                                    rectangle.Height),
                                Angle = 0.0
                            };

                            // IntersectsWith needs only partial overlap, so a box that crosses the
                            // image edge still goes to Crop. Only a box lying wholly outside gets
                            // a blank image with the box's size and the original's channel count.
                            if (originalRect.IntersectsWith(boundingBox.Rect))
                            {
                                cropImage = originalImage.Crop(boundingBox.Rect);
                            }
                            else
                            {
                                cropImage = OpenCvImage.CreateZeroedImage(new Size(boundingBox.Width, boundingBox.Height), originalImage.ChannelNum);
                            }

                            // The score map and mask are in the buffer's local frame, so they are
                            // tested and cropped with the unshifted rectangle. A rectangle wholly
                            // outside the score map gets a single-channel zero map and, when
                            // masking is active, a zeroed mask.
                            var scoreMapRect = new Rectangle(0, 0, scoreMap.Width, scoreMap.Height);

                            if (scoreMapRect.IntersectsWith(rectangle))
                            {
                                cropScoreMap = scoreMap.Crop(rectangle);
                                // A mask crop exists only when the buffer is masked and actually
                                // holds a mask image; otherwise the new buffer's mask is null.
                                cropMaskImage = imageBuffer.IsMasked && imageBuffer.MaskImage != null ? imageBuffer.MaskImage.Crop(rectangle) : null;
                            }
                            else
                            {
                                cropScoreMap = OpenCvImage.CreateZeroedImage(new Size(boundingBox.Width, boundingBox.Height), 1);
                                cropMaskImage = imageBuffer.IsMasked && imageBuffer.MaskImage != null ? OpenCvImage.CreateZeroedImage(new Size(boundingBox.Width, boundingBox.Height), originalImage.ChannelNum) : null;
                            }

                            // The score crop is filed under className, so each new buffer carries
                            // exactly one score map keyed by that class.
                            var output01 = new Dictionary<String, IImage> { { className, cropScoreMap } };

                            // The same cropped image instance serves as both the buffer image and
                            // the segmenter output's InputImage, and the mask flag is copied from
                            // the source buffer.
                            var buffer01 = new ProcessingImageBuffer(cropImage, true)
                            {
                                BoundingBox = boundingBox,
                                MaskImage = cropMaskImage,
                                IsMasked = imageBuffer.IsMasked,
                                Output = new ImageSegmenterOutput
                                {
                                    InputImage = cropImage,
                                    ScoreMaps = output01
                                }
                            };

                            processingImageBuffers.Add(buffer01);
                        }
                        catch (Exception e)
                        {
                            cropImage?.Dispose();
                            cropMaskImage?.Dispose();
                            cropScoreMap?.Dispose();

                            LogManager.Logger.Error(Resources.ExceptionProcessingUnsuccessful, e);

                            throw;
                        }
                    }

                    Profiler.End(pId);

                    return processingImageBuffers;
                }

                // Rotated buffer, original-image source: FastCrop with the buffer's rotated box
                // gives the region in the buffer's local frame, so rectangles can be cut from it
                // without translation.
                using (var cropImage = originalImage.FastCrop(imageBuffer.BoundingBox))
                {
                    foreach (var rectangle in rectangles)
                    {
                        IImage? cropImageRect = null;
                        IImage? cropMaskImage = null;
                        IImage? cropScoreMap = null;

                        try
                        {
                            // The rectangle is mapped through the buffer box's rotation to get its
                            // box in original coordinates. That box, not the local rectangle, is
                            // tested against the original bounds and sizes the zero-filled
                            // fallbacks.
                            var boundingBox = imageBuffer.BoundingBox.CreateRotationRectangleBoundingBox(rectangle);

                            if (originalRect.IntersectsWith(boundingBox.Rect))
                            {
                                // Pixels come from the rotated region crop using the local
                                // rectangle, because that crop already shares the buffer's frame.
                                cropImageRect = cropImage.Crop(rectangle);
                            }
                            else
                            {
                                cropImageRect = OpenCvImage.CreateZeroedImage(new Size(boundingBox.Width, boundingBox.Height), originalImage.ChannelNum);
                            }

                            var scoreMapRect = new Rectangle(0, 0, scoreMap.Width, scoreMap.Height);

                            if (scoreMapRect.IntersectsWith(rectangle))
                            {
                                cropScoreMap = scoreMap.Crop(rectangle);
                                cropMaskImage = imageBuffer.IsMasked && imageBuffer.MaskImage != null ? imageBuffer.MaskImage.Crop(rectangle) : null;
                            }
                            else
                            {
                                cropScoreMap = OpenCvImage.CreateZeroedImage(new Size(boundingBox.Width, boundingBox.Height), 1);
                                cropMaskImage = imageBuffer.IsMasked && imageBuffer.MaskImage != null ? OpenCvImage.CreateZeroedImage(new Size(boundingBox.Width, boundingBox.Height), originalImage.ChannelNum) : null;
                            }

                            var output01 = new Dictionary<String, IImage> { { className, cropScoreMap } };

                            var buffer01 = new ProcessingImageBuffer(cropImageRect, true)
                            {
                                BoundingBox = boundingBox,
                                MaskImage = cropMaskImage,
                                IsMasked = imageBuffer.IsMasked,
                                Output = new ImageSegmenterOutput
                                {
                                    InputImage = cropImageRect,
                                    ScoreMaps = output01
                                }
                            };

                            processingImageBuffers.Add(buffer01);
                        }
                        catch (Exception e)
                        {
                            cropImageRect?.Dispose();
                            cropMaskImage?.Dispose();
                            cropScoreMap?.Dispose();

                            LogManager.Logger.Error(Resources.ExceptionProcessingUnsuccessful, e);

                            throw;
                        }
                    }

                    Profiler.End(pId);

                    return processingImageBuffers;
                }
            }

            // Contained, unrotated case: rectangles are cut straight from the buffer's own image,
            // score map and mask with no bounds tests. Every rectangle is therefore expected to
            // lie inside the buffer image, which is exactly what CheckROIContainsImage tests.
            if (isContain && imageBuffer.BoundingBox.Angle == 0.0)
            {
                foreach (var rectangle in rectangles)
                {
                    IImage? cropImageRect = null;
                    IImage? cropMaskImage = null;
                    IImage? cropScoreMap = null;

                    try
                    {
                        var boundingBox = new BoundingBox
                        {
                            Rect = new Rectangle(
                                rectangle.X + imageBuffer.BoundingBox.Rect.X,
                                rectangle.Y + imageBuffer.BoundingBox.Rect.Y,
                                rectangle.Width,
                                rectangle.Height),
                            Angle = 0.0
                        };

                        // The buffer image, score map and mask share the local frame, so the same
                        // rectangle indexes all three.
                        cropImageRect = imageBuffer.Image.Crop(rectangle);
                        cropScoreMap = scoreMap.Crop(rectangle);
                        cropMaskImage = imageBuffer.IsMasked && imageBuffer.MaskImage != null ? imageBuffer.MaskImage.Crop(rectangle) : null;

                        var output01 = new Dictionary<String, IImage> { { className, cropScoreMap } };

                        var buffer01 = new ProcessingImageBuffer(cropImageRect, true)
                        {
                            BoundingBox = boundingBox,
                            MaskImage = cropMaskImage,
                            IsMasked = imageBuffer.IsMasked,
                            Output = new ImageSegmenterOutput
                            {
                                InputImage = cropImageRect,
                                ScoreMaps = output01
                            }
                        };

                        processingImageBuffers.Add(buffer01);
                    }
                    catch (Exception e)
                    {
                        cropImageRect?.Dispose();
                        cropMaskImage?.Dispose();
                        cropScoreMap?.Dispose();

                        LogManager.Logger.Error(Resources.ExceptionProcessingUnsuccessful, e);

                        throw;
                    }
                }

                Profiler.End(pId);

                return processingImageBuffers;
            }

            // The remaining paths first grow the buffer box to its union with every rectangle in
            // original coordinates. For example, buffer box (100, 50, 40, 30) spans 100..140 by
            // 50..80. A rectangle (-10, 5, 20, 10) maps to 90..110 by 55..65, so x becomes 90
            // while y, right and bottom stay 50, 140 and 80.
            var x = imageBuffer.BoundingBox.Rect.Left;
            var y = imageBuffer.BoundingBox.Rect.Top;
            var right = imageBuffer.BoundingBox.Rect.Right;
            var bottom = imageBuffer.BoundingBox.Rect.Bottom;

            foreach (var rectangle in rectangles)
            {
                x = Math.Min(x, rectangle.Left + imageBuffer.BoundingBox.Rect.X);
                y = Math.Min(y, rectangle.Top + imageBuffer.BoundingBox.Rect.Y);
                right = Math.Max(right, rectangle.Right + imageBuffer.BoundingBox.Rect.X);
                bottom = Math.Max(bottom, rectangle.Bottom + imageBuffer.BoundingBox.Rect.Y);
            }

            // For a rotated buffer, the four corners of that union are passed through
            // CreateRotationPointBoundingBox. The extents are widened to cover the mapped points
            // too, with each coordinate truncated to Int32.
            if (imageBuffer.BoundingBox.Angle != 0.0)
            {
                var cropPoints = new List<PointD>();

                cropPoints.Add(imageBuffer.BoundingBox.CreateRotationPointBoundingBox(
                    new PointD(x, y), true));

                cropPoints.Add(imageBuffer.BoundingBox.CreateRotationPointBoundingBox(
                    new PointD(right, y), true));

                cropPoints.Add(imageBuffer.BoundingBox.CreateRotationPointBoundingBox(
                    new PointD(right, bottom), true));

                cropPoints.Add(imageBuffer.BoundingBox.CreateRotationPointBoundingBox(
                    new PointD(x, bottom), true));

                foreach (var cropPoint in cropPoints)
                {
                    x = Math.Min(x, (Int32)cropPoint.X);
                    y = Math.Min(y, (Int32)cropPoint.Y);
                    right = Math.Max(right, (Int32)cropPoint.X);
                    bottom = Math.Max(bottom, (Int32)cropPoint.Y);
                }
            }

            // The union box keeps the buffer's angle. CreateCropImage turns it into one
            // intermediate image that each rectangle is then cropped from, and reports in
            // cropBoundingBox where that image sits in original coordinates.
            var boundingBox01 = new BoundingBox
            {
                Rect = Rectangle.FromLTRB(x, y, right, bottom),
                Angle = imageBuffer.BoundingBox.Angle
            };

            using (var cropImageRect = CreateCropImage(originalImage, imageBuffer, boundingBox01, out var cropBoundingBox))
            {
                if (imageBuffer.BoundingBox.Angle == 0.0)
                {
                    // offsetX and offsetY give the buffer box's position inside the union image.
                    // In the example above, offsetX = 100 - 90 = 10 and offsetY = 0, so a local
                    // rectangle at (-10, 5) is read at (0, 5) of the union image.
                    var offsetX = imageBuffer.BoundingBox.Rect.Left - x;
                    var offsetY = imageBuffer.BoundingBox.Rect.Top - y;

                    foreach (var rectangle in rectangles)
                    {
                        IImage? cropImage = null;
                        IImage? cropMaskImage = null;
                        IImage? cropScoreMap = null;

                        try
                        {
                            var boundingBox = new BoundingBox
                            {
                                Rect = new Rectangle(
                                    rectangle.X + imageBuffer.BoundingBox.Rect.X,
                                    rectangle.Y + imageBuffer.BoundingBox.Rect.Y,
                                    rectangle.Width,
                                    rectangle.Height),
                                Angle = imageBuffer.BoundingBox.Angle
                            };

                            // A rectangle overlapping the buffer box is cut from the union image
                            // at its offset position, and its score map and mask are cut in local
                            // coordinates. A rectangle wholly outside the buffer box is cut from
                            // the original image if it overlaps it, or blanked otherwise, and its
                            // score map and mask are zero-filled.
                            if (imageBuffer.BoundingBox.Rect.IntersectsWith(boundingBox.Rect))
                            {
                                var pRect = new Rectangle(rectangle.X + offsetX, rectangle.Y + offsetY, rectangle.Width, rectangle.Height);
                                cropImage = cropImageRect.Crop(pRect);
                                cropScoreMap = scoreMap.Crop(rectangle);
                                cropMaskImage = imageBuffer.IsMasked && imageBuffer.MaskImage != null ? imageBuffer.MaskImage.Crop(rectangle) : null;
                            }
                            else
                            {
                                if (originalRect.IntersectsWith(boundingBox.Rect))
                                {
                                    cropImage = originalImage.Crop(boundingBox.Rect);
                                }
                                else
                                {
                                    cropImage = OpenCvImage.CreateZeroedImage(new Size(boundingBox.Width, boundingBox.Height), originalImage.ChannelNum);
                                }

                                cropScoreMap = OpenCvImage.CreateZeroedImage(new Size(boundingBox.Width, boundingBox.Height), 1);
                                cropMaskImage = imageBuffer.IsMasked && imageBuffer.MaskImage != null ? OpenCvImage.CreateZeroedImage(new Size(boundingBox.Width, boundingBox.Height), originalImage.ChannelNum) : null;
                            }

                            var output01 = new Dictionary<String, IImage> { { className, cropScoreMap } };

                            var buffer01 = new ProcessingImageBuffer(cropImage, true)
                            {
                                BoundingBox = boundingBox,
                                MaskImage = cropMaskImage,
                                IsMasked = imageBuffer.IsMasked,
                                Output = new ImageSegmenterOutput
                                {
                                    InputImage = cropImage,
                                    ScoreMaps = output01
                                }
                            };

                            processingImageBuffers.Add(buffer01);
                        }
                        catch (Exception e)
                        {
                            cropImage?.Dispose();
                            cropMaskImage?.Dispose();
                            cropScoreMap?.Dispose();

                            LogManager.Logger.Error(Resources.ExceptionProcessingUnsuccessful, e);

                            throw;
                        }
                    }

                    Profiler.End(pId);

                    return processingImageBuffers;
                }

                // Rotated case: ProjectBoundingBox gives the buffer box relative to the union
                // crop, and its position becomes the offset applied to every rectangle.
                var projectedBoundingBox = cropBoundingBox.ProjectBoundingBox(imageBuffer.BoundingBox);

                // A projected X beyond half the width is replaced by Width - X, and Y is treated
                // the same way against Height below. For example, with Width 40, a projected X of
                // 30 becomes 10, while an X of 15 is kept.
                if (projectedBoundingBox.X > projectedBoundingBox.Width * 0.5)
                {
                    projectedBoundingBox.Rect = new Rectangle(projectedBoundingBox.Width - projectedBoundingBox.X, projectedBoundingBox.Y, projectedBoundingBox.Width, projectedBoundingBox.Height);
                }

                if (projectedBoundingBox.Y > projectedBoundingBox.Height * 0.5)
                {
                    projectedBoundingBox.Rect = new Rectangle(projectedBoundingBox.X, projectedBoundingBox.Height - projectedBoundingBox.Y, projectedBoundingBox.Width, projectedBoundingBox.Height);
                }

                foreach (var rectangle in rectangles)
                {
                    IImage? cropImage = null;
                    IImage? cropMaskImage = null;
                    IImage? cropScoreMap = null;

                    try
                    {
                        // cropRect is the rectangle's rotated box in original coordinates.
                        // offsetRect is that box shifted by the projected offset and is used only
                        // for the overlap test against cropBoundingBox.
                        var cropRect = imageBuffer.BoundingBox.CreateRotationRectangleBoundingBox(rectangle);
                        var offsetRect = new Rectangle(cropRect.X + projectedBoundingBox.X, cropRect.Y + projectedBoundingBox.Y, cropRect.Width, cropRect.Height);

                        if (cropBoundingBox.Rect.IntersectsWith(offsetRect))
                        {
                            // On overlap, the pixels are cut from the union image at the rectangle
                            // shifted by the projected offset, while the score map and mask use
                            // the unshifted local rectangle.
                            var pRect = new Rectangle(rectangle.X + projectedBoundingBox.X, rectangle.Y + projectedBoundingBox.Y, rectangle.Width, rectangle.Height);
                            cropImage = cropImageRect.Crop(pRect);
                            cropScoreMap = scoreMap.Crop(rectangle);
                            cropMaskImage = imageBuffer.IsMasked && imageBuffer.MaskImage != null ? imageBuffer.MaskImage.Crop(rectangle) : null;
                        }
                        else
                        {
                            // Otherwise the rotated box itself is cut from the original with
                            // FastCrop when its Rect overlaps the image, or a blank image of its
                            // size is made. Either way, the new buffer's box is cropRect.
                            if (originalRect.IntersectsWith(cropRect.Rect))
                            {
                                cropImage = originalImage.FastCrop(cropRect);
                            }
                            else
                            {
                                cropImage = OpenCvImage.CreateZeroedImage(new Size(cropRect.Width, cropRect.Height), originalImage.ChannelNum);
                            }

                            cropScoreMap = OpenCvImage.CreateZeroedImage(new Size(cropRect.Width, cropRect.Height), 1);
                            cropMaskImage = imageBuffer.IsMasked && imageBuffer.MaskImage != null ? OpenCvImage.CreateZeroedImage(new Size(cropRect.Width, cropRect.Height), originalImage.ChannelNum) : null;
                        }

                        var output01 = new Dictionary<String, IImage> { { className, cropScoreMap } };

                        var buffer01 = new ProcessingImageBuffer(cropImage, true)
                        {
                            BoundingBox = cropRect,
                            MaskImage = cropMaskImage,
                            IsMasked = imageBuffer.IsMasked,
                            Output = new ImageSegmenterOutput
                            {
                                InputImage = cropImage,
                                ScoreMaps = output01
                            }
                        };

                        processingImageBuffers.Add(buffer01);
                    }
                    catch (Exception e)
                    {
                        cropImage?.Dispose();
                        cropMaskImage?.Dispose();
                        cropScoreMap?.Dispose();

                        LogManager.Logger.Error(Resources.ExceptionProcessingUnsuccessful, e);

                        throw;
                    }
                }
            }

            // By this point the using block has already disposed the union image, which served
            // only as an intermediate source for the crops.
            Profiler.End(pId);

            return processingImageBuffers;
        }

        /// <summary>
        /// <para>Processes the cropping the bounding boxes of image buffer.</para>
        /// </summary>
        /// <param name="originalImage">Specify the original loaded image.</param>
        /// <param name="imageBuffer">Specify the processing image buffer.</param>
        /// <returns>Returns a list of cropped processing image buffers.</returns>
        public abstract IList<ProcessingImageBuffer> Process(IImage originalImage, ProcessingImageBuffer imageBuffer);

        /// <summary>
        /// <para>Checks whether the image contains rectangles.</para>
        /// </summary>
        /// <param name="imageBuffer">Specify the processing image buffer.</param>
        /// <param name="rectangles">Specify the list of bounding rectangles.</param>
        /// <returns>Returns true if the image contains rectangles; otherwise, false.</returns>
        /// <exception cref="ArgumentNullException"/>
        [SuppressMessage("ReSharper", "UnusedMethodReturnValue.Local", Justification = "Intended for debugging purposes.")]
        protected static Boolean CheckROIContainsImage(
            ProcessingImageBuffer imageBuffer,
            IEnumerable<Rectangle> rectangles)
        {
            // rectangles is enumerated only by All, so an empty sequence returns true.
            if (imageBuffer == null)
            {
                throw new ArgumentNullException(nameof(imageBuffer));
            }

            var imageRect = new Rectangle(new Point(0, 0), new Size(imageBuffer.Image.Width, imageBuffer.Image.Height));

            // Rectangle.Contains requires the whole rectangle inside, edges included. On a
            // 50-pixel-wide image, (30, 0, 20, 10) passes because 30 + 20 <= 50, while (31, 0, 20,
            // 10) fails.
            return rectangles.All(a => imageRect.Contains(a));
        }

        /// <summary>
        /// <para>Creates a cropping image with new bounding box based on the bounding box.</para>
        /// </summary>
        /// <param name="originalImage">Specify the original loaded image.</param>
        /// <param name="imageBuffer">Specify the processing image buffer.</param>
        /// <param name="boundingBox">Specify the bounding box to be cropped.</param>
        /// <param name="cropBoundingBox">Retrieves the cropping bounding box.</param>
        /// <returns>Returns the cropping image.</returns>
        /// <exception cref="ArgumentNullException"/>
        protected IImage CreateCropImage(IImage originalImage, ProcessingImageBuffer imageBuffer, IBoundingBox boundingBox, out IBoundingBox cropBoundingBox)
        {
            if (originalImage == null)
            {
                throw new ArgumentNullException(nameof(originalImage));
            }

            if (imageBuffer == null)
            {
                throw new ArgumentNullException(nameof(imageBuffer));
            }

            if (boundingBox == null)
            {
                throw new ArgumentNullException(nameof(boundingBox));
            }

            // When cropping from the original image, the box is already in original coordinates,
            // so it is cut directly and reported unchanged as a clone.
            if (IsCropOriginalImage)
            {
                cropBoundingBox = boundingBox.Clone();

                return originalImage.FastCrop(boundingBox);
            }

            // boundRect is the axis-aligned extent of the possibly rotated box. Only when that
            // extent fits wholly inside the buffer box can the crop come from the buffer's own
            // image.
            var boundRect = boundingBox.GetRotatedRectangle();

            if (imageBuffer.BoundingBox.Rect.Contains(boundRect))
            {
                if (imageBuffer.BoundingBox.Angle == 0.0)
                {
                    // Unrotated buffer: the box is translated into buffer-local coordinates and
                    // keeps its own angle. For example, a box at (130, 70) on a buffer at (100,
                    // 50) becomes (30, 20).
                    var x = boundingBox.X - imageBuffer.BoundingBox.X;
                    var y = boundingBox.Y - imageBuffer.BoundingBox.Y;

                    boundingBox = new BoundingBox
                    {
                        Rect = new Rectangle(x, y, boundingBox.Width, boundingBox.Height),
                        Angle = boundingBox.Angle,
                    };
                }
                else
                {
                    // Rotated buffer: ProjectBoundingBox supplies the box in the buffer's local
                    // frame instead of a plain subtraction.
                    boundingBox = imageBuffer.BoundingBox.ProjectBoundingBox(boundingBox);
                }

                // The reported box adds the buffer's position back onto the local box, so in the
                // unrotated example it is (130, 70) again.
                cropBoundingBox = new BoundingBox
                {
                    Rect = new Rectangle(boundingBox.X + imageBuffer.BoundingBox.X, boundingBox.Y + imageBuffer.BoundingBox.Y, boundingBox.Width, boundingBox.Height),
                    Angle = boundingBox.Angle
                };

                return imageBuffer.Image.FastCrop(boundingBox);
            }

            // Otherwise the region spills outside the buffer. A canvas covering both the buffer's
            // rotated extent and the requested extent is built from the original, and the buffer
            // image is pasted into it at its own angle, so pixels inside the buffer come from the
            // buffer and the rest from the original.
            var rotateRect = imageBuffer.BoundingBox.GetRotatedRectangle();
            var unionRect = Rectangle.FromLTRB(
                Math.Min(rotateRect.Left, boundRect.Left),
                Math.Min(rotateRect.Top, boundRect.Top),
                Math.Max(rotateRect.Right, boundRect.Right),
                Math.Max(rotateRect.Bottom, boundRect.Bottom));
            var originalArea = originalImage.Width * originalImage.Height;

            // The union canvas is used only when its area is smaller than the whole original;
            // otherwise the full original is cloned as the canvas. For example, on a 1000x800
            // image (area 800000), a 600x400 union (area 240000) takes this path.
            if (unionRect.Width * unionRect.Height < originalArea)
            {
                using var configImage = originalImage.Crop(unionRect);

                // Subtracting the union's top-left converts original coordinates into canvas
                // coordinates, first for pasting the buffer and then for the requested box.
                var offsetX = imageBuffer.BoundingBox.X - unionRect.X;
                var offsetY = imageBuffer.BoundingBox.Y - unionRect.Y;

                configImage.PasteRotatedImage(imageBuffer.Image, offsetX, offsetY, imageBuffer.BoundingBox.Angle);

                offsetX = boundingBox.X - unionRect.X;
                offsetY = boundingBox.Y - unionRect.Y;

                var boundingBox01 = new BoundingBox
                {
                    Rect = new Rectangle(offsetX, offsetY, boundingBox.Width, boundingBox.Height),
                    Angle = boundingBox.Angle
                };

                // Adding the union's top-left back restores the requested box's own position and
                // size, so the reported box matches what was asked for.
                cropBoundingBox = new BoundingBox
                {
                    Rect = new Rectangle(boundingBox01.X + unionRect.X, boundingBox01.Y + unionRect.Y, boundingBox01.Width, boundingBox01.Height),
                    Angle = boundingBox01.Angle
                };

                // configImage is disposed by its using declaration when the method returns, after
                // FastCrop has produced the result.
                return configImage.FastCrop(boundingBox01);
            }

            // Fallback: the buffer is pasted into a full clone of the original at its original
            // position, so the requested box needs no coordinate conversion and is reported as a
            // clone.
            using var configImage01 = originalImage.Clone();

            var boundX = imageBuffer.BoundingBox.X;
            var boundY = imageBuffer.BoundingBox.Y;

            configImage01.PasteRotatedImage(imageBuffer.Image, boundX, boundY, imageBuffer.BoundingBox.Angle);

            cropBoundingBox = boundingBox.Clone();

            return configImage01.FastCrop(boundingBox);
        }

        /// <summary>
        /// <para>Creates a cropping mask image based on the processing image buffer.</para>
        /// </summary>
        /// <param name="imageBuffer">Specify the processing image buffer.</param>
        /// <param name="boundingBox">Specify the bounding box to be cropped.</param>
        /// <returns>Returns the cropping mask image.</returns>
        /// <exception cref="ArgumentNullException"/>
        protected static IImage CreateCropMaskImage(
            ProcessingImageBuffer imageBuffer,
            IBoundingBox boundingBox)
        {
            if (imageBuffer == null)
            {
                throw new ArgumentNullException(nameof(imageBuffer));
            }

            if (boundingBox == null)
            {
                throw new ArgumentNullException(nameof(boundingBox));
            }

            // The mask path uses the same containment test as CreateCropImage, but it has no
            // original image to fall back on, so the outside case builds its own canvas.
            var boundRect = boundingBox.GetRotatedRectangle();

            if (imageBuffer.BoundingBox.Rect.Contains(boundRect))
            {
                // The local box is the requested box minus the buffer position; for a rotated
                // buffer it is replaced below by ProjectBoundingBox's result.
                var x = boundingBox.X - imageBuffer.BoundingBox.X;
                var y = boundingBox.Y - imageBuffer.BoundingBox.Y;

                IBoundingBox boundBoundingBox = new BoundingBox
                {
                    Rect = new Rectangle(x, y, boundingBox.Width, boundingBox.Height),
                    Angle = boundingBox.Angle,
                };

                if (imageBuffer.BoundingBox.Angle != 0.0)
                {
                    boundBoundingBox = imageBuffer.BoundingBox.ProjectBoundingBox(boundingBox);
                }

                // imageBuffer.MaskImage is used without a check here and in the canvas path, so
                // callers must call this only for buffers that carry a mask.
                var cropMaskImage = imageBuffer.MaskImage.FastCrop(boundBoundingBox);

                // After a crop from a rotated buffer, the mask is passed through Threshold with
                // RotateThreshold. An unrotated buffer's crop is returned as cut.
                if (imageBuffer.BoundingBox.Angle != 0.0)
                {
                    cropMaskImage.Threshold(RotateThreshold);
                }

                return cropMaskImage;
            }

            // sX and sY center the box inside its rotated extent using integer division. For
            // example, a 60x50 extent around a 40x30 box gives sX = 10 and sY = 10.
            var sX = (boundRect.Width - boundingBox.Width) / 2;
            var sY = (boundRect.Height - boundingBox.Height) / 2;

            // A gray canvas the size of the extent, created with value 0, receives the buffer mask
            // at the buffer's angle. The box is then cut from it with angle 360 - box angle, and
            // the canvas is disposed when the using block ends.
            using (var emptyRectangle = OpenCvImage.CreateGrayRectangle(boundRect.Size, 0))
            {
                emptyRectangle.PasteRotatedImage(imageBuffer.MaskImage, sX, sY, imageBuffer.BoundingBox.Angle);

                var clippedMaskImage = emptyRectangle.CropRotatedRect(sX, sY, boundingBox.Width, boundingBox.Height, 360.0 - boundingBox.Angle);

                // Here the Threshold step depends on the requested box's angle rather than the
                // buffer's, so an unrotated box skips it even when the buffer is rotated.
                if (boundingBox.Angle != 0.0)
                {
                    clippedMaskImage.Threshold(RotateThreshold);
                }

                return clippedMaskImage;
            }
        }
    }
}
