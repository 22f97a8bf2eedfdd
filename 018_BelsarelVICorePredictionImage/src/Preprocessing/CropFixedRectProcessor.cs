/*
 * Cuts a list of configured rectangles out of an image buffer, one output buffer per rectangle.
 * Process only crops when the incoming buffer covers the whole original image. With no rectangles
 * it copies the whole buffer, and for any other buffer it returns an unchanged clone. Reset,
 * IsDesignated and MaxAreaCropSize all read or replace the same serialized rectangle list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.Preprocessing;

[Serializable]
[DataContract]
[KnownType(typeof(BoundingBox))]
public class CropFixedRectProcessor : CropProcessor
{
    [DataMember(Name = "boundingBoxes")] 
    private IList<IBoundingBox>? _BoundingBoxes;

    public CropFixedRectProcessor(bool isCropOriginalImage) : base(CropType.FixedRect, isCropOriginalImage)
    {
    }

    public override Size? MaxAreaCropSize
    {
        // This picks the rectangle with the largest area and returns its size, or null when there
        // are none. With equal areas the earlier one wins because of the >= test: for 100x50 and
        // 50x100 it returns 100x50.
        get
        {
            if (BoundingBoxes == null || !BoundingBoxes.Any()) return null;
            var maxSize = BoundingBoxes[0].Rect.Size;
            var maxArea = BoundingBoxes[0].Width * BoundingBoxes[0].Height;
            foreach (var boundingBox in BoundingBoxes.Skip(1))
            {
                var area = boundingBox.Width * boundingBox.Height;
                if (maxArea >= area) continue;

                maxSize = boundingBox.Rect.Size;
                maxArea = area;
            }

            return maxSize;
        }
    }

    public IReadOnlyList<IBoundingBox>? BoundingBoxes
    {
        get => (IReadOnlyList<IBoundingBox>?) _BoundingBoxes;
        // The value must also implement IList<IBoundingBox>, as List<T> does, or this cast throws
        // InvalidCastException.
        set => _BoundingBoxes = (IList<IBoundingBox>?) value;
    }

    public override IList<ProcessingImageBuffer> Process(IImage originalImage,
        ProcessingImageBuffer imageBuffer)
    {
        if (originalImage == null) throw new ArgumentNullException(nameof(originalImage));
        if (imageBuffer == null) throw new ArgumentNullException(nameof(imageBuffer));

        var buffers = new List<ProcessingImageBuffer>();

        // With nothing configured, the whole buffer image is copied as a single output, placed at
        // the buffer's own origin.
        if (BoundingBoxes is null or {Count: 0})
        {
            //この場合は x =0. y=0, w = buffer.w, h=buffer.h
            buffers.Add(new ProcessingImageBuffer(imageBuffer.Image.Clone(), true)
            {
                BoundingBox = new BoundingBox()
                {
                    Angle = imageBuffer.BoundingBox.Angle,
                    Rect = new Rectangle(imageBuffer.BoundingBox.X, imageBuffer.BoundingBox.Y,
                        imageBuffer.Image.Width, imageBuffer.Image.Height)
                },
                MaskImage = imageBuffer.MaskImage?.Clone(),
                IsMasked = imageBuffer.IsMasked
            });
            return buffers;
        }

        var rect = new Rectangle(0, 0, originalImage.Width, originalImage.Height);
        // Rectangles are given in original-image coordinates, so they are only applied when the
        // buffer is exactly the full original image. Any other buffer passes through as a clone.
        if (!imageBuffer.BoundingBox.Rect.Equals(rect))
        {
            buffers.Add(imageBuffer.Clone());
            return buffers;
        }

        LogManager.Logger.Debug("Process", null);

        foreach (var boundingBox in BoundingBoxes)
        {
            IImage? cropped = null;
            IImage? maskCropped = null;
            try
            {
                // A rectangle that starts past the right or bottom edge, or ends at or before the
                // left or top edge, cannot overlap the image and is skipped.
                if (boundingBox.X > originalImage.Width || boundingBox.Y > originalImage.Height ||
                    boundingBox.X + boundingBox.Width <= 0 ||
                    boundingBox.Y + boundingBox.Height <= 0) continue;
                
                cropped = CreateCropImage(originalImage, imageBuffer, boundingBox, out _);
                if (imageBuffer.IsMasked && imageBuffer.MaskImage != null)
                {
                    maskCropped = CreateCropMaskImage(imageBuffer, boundingBox);
                }
                
                // The size comes from the cropped image rather than the rectangle, since the crop
                // can be smaller than requested. The position adds the buffer's origin, which the
                // full-image check above makes (0, 0).
                buffers.Add(new ProcessingImageBuffer(cropped, true)
                {
                    BoundingBox = new BoundingBox()
                    {
                        Angle = imageBuffer.BoundingBox.Angle,
                        Rect = new Rectangle(imageBuffer.BoundingBox.X + boundingBox.X,
                            imageBuffer.BoundingBox.Y + boundingBox.Y, cropped.Width, cropped.Height)
                    },
                    MaskImage = maskCropped,
                    IsMasked = imageBuffer.IsMasked
                });
            }
            catch (Exception e)
            {
                LogManager.Logger.Error("An error occurred while processing the process.", e, false);
                cropped?.Dispose();
                maskCropped?.Dispose();

                // On failure the images already produced are disposed before rethrowing, so the
                // caller never receives partial results.
                foreach (var buffer in buffers) buffer.Image?.Dispose();
                throw;
            }
        }

        LogManager.Logger.Debug("Completed", null);

        return buffers;
    }

    /// <summary>
    /// This replaces any existing rectangles with a single rectangle at the origin covering the
    /// given size, with no rotation.
    /// </summary>
    public void Reset(Size size)
    {
        BoundingBoxes = new List<IBoundingBox>()
        {
            new BoundingBox()
            {
                Rect = new Rectangle(0, 0, size.Width, size.Height),
                Angle = 0.0
            }
        };
    }

    /// <summary>
    /// A null list, or a single rectangle for which IsTopLeft holds, counts as not designated. Two
    /// or more rectangles always count as designated.
    /// </summary>
    public bool IsDesignated()
    {
        if (BoundingBoxes?.Count > 1) return true;
        if (BoundingBoxes?.Any(b => !b.IsTopLeft()) == true) return true;

        return false;
    }
}
