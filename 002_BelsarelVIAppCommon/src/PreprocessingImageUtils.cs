/*
 * Pastes preprocessed image pieces back onto one image. The pieces of the named tasks are
 * collected from the dictionary. Each piece is brought to its bounding-box size and placed at the
 * box position with the box angle.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belsarel.VI.App.Common
{
    public static class PreprocessingImageUtils
    {
        public static void PastePreprocessImage(IEnumerable<string> preprocessingTaskNames,IReadOnlyDictionary<string, List<ProcessingImageBuffer>> preprocessingImageDictionary, IImage preprocessingImage)
        {
            if(preprocessingImageDictionary == null)
            {
                throw new ArgumentNullException("前処理画像辞書が指定されていません。");
            }
            if(preprocessingImage == null)
            {
                throw new ArgumentNullException("処理が指定されていません。");
            }

            // Pieces follow the dictionary's enumeration order, not the order of
            // preprocessingTaskNames. Where pieces overlap, later pastes cover earlier ones. Names
            // not present in the dictionary are ignored.
            var orderdImageList = preprocessingImageDictionary
                .Where(a=>preprocessingTaskNames.Contains(a.Key))
                .Select(a => a.Value)
                .SelectMany(b=>b);

            foreach (var image in orderdImageList)
            {
                // A piece whose size differs from its box goes through a bilinear resize to the
                // box size before it is pasted.
                if (image.Image.Width != image.BoundingBox.Width || image.Image.Height != image.BoundingBox.Height)
                {
                    image.Image.Resize(image.BoundingBox.Width, image.BoundingBox.Height, Core.Data.ResizeMode.Bilinear);
                }

                preprocessingImage.PasteRotatedImage(image.Image, image.BoundingBox.X, image.BoundingBox.Y, image.BoundingBox.Angle);
            }
        }
    }
}
