/*
 * Passes a buffer through without cropping to any new region. Depending on IsCropOriginalImage, it
 * either clones the incoming buffer or re-reads the same region from the original image. It always
 * returns a single buffer, and errors are logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.Preprocessing;

[Serializable]
[DataContract]
public class CropNoneProcessor : CropProcessor
{
    /// <summary>
    /// Returning null signals that this processor imposes no crop size.
    /// </summary>
    public override Size? MaxAreaCropSize => null;

    public CropNoneProcessor(bool isCropOriginalImage) : base(CropType.None, isCropOriginalImage)
    {
    }

    public override IList<ProcessingImageBuffer> Process(IImage originalImage, ProcessingImageBuffer imageBuffer)
    {
        if (originalImage == null)
            throw new ArgumentNullException(nameof(originalImage));
        if (imageBuffer == null)
            throw new ArgumentNullException(nameof(imageBuffer));

        try
        {
            LogManager.Logger.Debug("Process", null);

            // When the original image is not to be used, the buffer's current image is kept as is.
            if (!IsCropOriginalImage)
            {
                return new List<ProcessingImageBuffer>() {imageBuffer.Clone()};
            }

            var boundingBox = imageBuffer.BoundingBox;
            // The pixels are re-read from the original image at the buffer's bounding box, so
            // earlier changes to the buffer image are not carried over. The box, mask flag, mask
            // and output are copied into the new buffer so it describes the same region.
            var decodedImage =
                originalImage.FastCrop(imageBuffer.BoundingBox);
            return new List<ProcessingImageBuffer>()
            {
                new(decodedImage, true)
                {
                    BoundingBox = new BoundingBox()
                    {
                        Angle = boundingBox.Angle,
                        Rect = boundingBox.Rect
                    },
                    IsMasked = imageBuffer.IsMasked,
                    MaskImage = imageBuffer.MaskImage?.Clone(),
                    Output = imageBuffer.Output?.Clone()
                }
            };

        }
        catch (Exception e)
        {
            LogManager.Logger.Error("An error occurred while otherwise processing.", e, false);
            throw;
        }

    }
}
