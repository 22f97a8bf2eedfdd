/*
 * Crop step: Process takes the original image and the current buffer and returns a list of
 * buffers, so one input can yield several crops; MaxAreaCropSize is null when no size is set, and
 * IsCropOriginalImage is a flag.
 */
using Belsarel.VI.Core.Data;
using System.Collections.Generic;
using System.Drawing;

namespace Belsarel.VI.Core.Prediction.Image.Preprocessing;

public interface ICropProcessor
{
    CropType CropType { get; }

    Size? MaxAreaCropSize { get; }

    bool IsCropOriginalImage { get; }

    IList<ProcessingImageBuffer> Process(IImage originalImage, ProcessingImageBuffer imageBuffer);
}
