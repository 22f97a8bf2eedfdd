/*
 * Holds a text detection result: the input image and its detected items. The constructor requires
 * both and throws ArgumentNullException when either is null.
 */
using Belsarel.VI.Core.Data;
using System;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 图像文本检测输出。
    /// </summary>
    public class ImageTextDetectorOutput : ImagePredictorOutput, IImageTextDetectorOutput
    {
        public IEnumerable<IImageTextDetectorOutputItem> Items
        {
            get => items;
            set => items = value;
        }
        private IEnumerable<IImageTextDetectorOutputItem> items;

        /// <summary>
        /// 创建输出实例。
        /// </summary>
        /// <param name="image">输入图像。</param>
        /// <param name="items">输出项。</param>
        public ImageTextDetectorOutput(IImage image, IEnumerable<IImageTextDetectorOutputItem> items) : base(ImagePredictorType.TextDetection)
        {
            InputImage = image ?? throw new ArgumentNullException(ErrorStrings.ArgumentNull_Image);
            Items = items ?? throw new ArgumentNullException(ErrorStrings.ArgumentNull_Items);
        }

        ///<inheritdoc/>
        public override IImageProcessingOutput Clone()
        {
            // The copy refers to the same input image and the same items sequence; nothing is
            // cloned, so both outputs share those objects.
            return new ImageTextDetectorOutput(InputImage, Items);
        }
    }
}
