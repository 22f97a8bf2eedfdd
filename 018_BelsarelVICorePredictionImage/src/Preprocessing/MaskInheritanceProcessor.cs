/*
 * Paints over the image region selected by the configured mask colour and carries a cloned mask,
 * bounding box and output into a new buffer. Process clones the input's mask, has Masker derive a
 * preprocessing mask from it, and inverts that mask before filling the image. It then wraps the
 * result as a masked buffer. If any step throws, it disposes the images it created, logs the error
 * and rethrows.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using System;
using System.Drawing;

namespace Belsarel.VI.Core.Prediction.Image.Preprocessing
{
    /// <summary>
    /// 遮罩继承类
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class MaskInheritanceProcessor : MaskProcessor
    {
        /// <inheritdoc />
        public MaskInheritanceProcessor() : base(MaskType.Inheritance, true)
        {
        }

        /// <inheritdoc />
        public override ProcessingImageBuffer Process(ProcessingImageBuffer imageBuffer)
        {
            if (imageBuffer is null)
            {
                throw new ArgumentNullException(nameof(imageBuffer));
            }

            IImage? newProcImage = null;
            IImage? newMaskImage = null;

            try
            {
                var color = Masker.GetColor(MaskColor);
                var masker = new Masker(MaskColor, false, 0, -1, 0);

                // The clone becomes the returned buffer's mask, so the input buffer's own mask
                // object is not modified or shared.
                newMaskImage = imageBuffer.MaskImage!.Clone();
                // The using block disposes the temporary mask right after the fill, so it never
                // escapes this method.
                using (var processingMask = masker.CreatePreprocessingMaskImage(newMaskImage))
                {
                    // Inverting in place means the fill uses the complement of the region Masker
                    // produced.
                    processingMask.BitwiseNot();
                    newProcImage = imageBuffer.Image.CreateFillMaskImage(processingMask, color);
                }

                // The bounding box is copied into a new instance rather than shared. Output is
                // cloned when present and left null otherwise.
                return new ProcessingImageBuffer(newProcImage)
                {
                    BoundingBox = new BoundingBox()
                    {
                        Angle = imageBuffer.BoundingBox.Angle,
                        Rect = imageBuffer.BoundingBox.Rect
                    },
                    MaskImage = newMaskImage,
                    IsMasked = true,
                    Output = imageBuffer.Output?.Clone()
                };
            }
            catch (Exception ex)
            {
                // The null-conditional calls dispose only what was created before the failure.
                newProcImage?.Dispose();
                newMaskImage?.Dispose();

                LogManager.Logger.Error(nameof(MaskProcessor), ex);
                throw;
            }
        }
    }
}
