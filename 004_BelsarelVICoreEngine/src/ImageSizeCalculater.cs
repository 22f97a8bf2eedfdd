/*
 * Rounds image dimensions to a multiple of a base size, which is 8 unless BaseSize is set. It can
 * also pad an image to those dimensions by centring it on a zero-filled canvas. AdjustImage calls
 * AdjustSize for width and height, rounding up, and returns null when neither changes. Otherwise
 * it returns the padded image with the rectangle where the original now sits.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 图像大小计算类。
    /// </summary>
    public class ImageSizeCalculater: IImageSizeCalculater
    {
        /// <summary>
        /// 基本尺寸。
        /// </summary>
        public int? BaseSize
        {
            get => this._baseSize;
            set => this._baseSize = value;
        }
        private int? _baseSize = null;

        /// <summary>
        /// 计算尺寸。
        /// </summary>
        public int AdjustSize(int size, bool carryUp = true)
        {
            int adjustedSize = size;
            int baseSize = DefaultBaseSize;
            if (BaseSize.HasValue)
            {
                baseSize = BaseSize.Value;
            }
            int adjustValue = 0; // 进位调整。
            if (carryUp)
            {
                adjustValue = 1;
            }
            // Worked with base 8: 100 gives 8 * (12 + 1) = 104 when carrying up and 8 * 12 = 96
            // otherwise, 96 stays 96, and 0 becomes 8 so no dimension is empty. A BaseSize of 0
            // makes the modulo throw DivideByZeroException.
            if (size == 0)
            {
                // 图像大小不能为 0。
                adjustedSize = baseSize;
            }
            else if ((size % baseSize) != 0)
            {
                // 补全图像。
                adjustedSize = baseSize * ((size / baseSize) + adjustValue);
            }
            return adjustedSize;
        }

        /// <summary>
        /// 计算尺寸图像。
        /// </summary>
        /// <returns>图像，若为 <c>null</c> 则无需 Pad。</returns>
        public KeyValuePair<IImage, Rectangle>? AdjustImage(IImage image)
        {
            if (image == null)
            {
                throw new ArgumentNullException(nameof(image));
            }

            var adjustedWidth = AdjustSize(image.Width);
            var adjustedHeight = AdjustSize(image.Height);

            // Because a size of 0 is raised to the base size, an empty image never takes this
            // early return and is always padded.
            if (adjustedWidth == image.Width && adjustedHeight == image.Height)
            {
                return null;
            }

            // 尺寸有变则 Pad。
            LogManager.Logger.Debug(Properties.Resources.Log_PredictImageResized + adjustedWidth.ToString() + Properties.Resources.Log_ImageResized + adjustedHeight.ToString(), null);
            IImage output = null;
            try
            {
                output = OpenCvImage.CreateZeroedImage(new Size(adjustedWidth, adjustedHeight), image.ChannelNum);
                // Centring example: 100 x 50 pads to 104 x 56 with the image at (2, 3). An odd
                // margin puts the extra pixel on the right or bottom; for example, width 101
                // padded to 104 gives offset 1.
                Rectangle rect = new((adjustedWidth - image.Width) / 2, (adjustedHeight - image.Height) / 2, image.Width, image.Height);
                output.PasteImage(image, rect.X, rect.Y);

                // The padded image belongs to the caller, while on any failure it is disposed
                // before the exception is rethrown.
                return new KeyValuePair<IImage, Rectangle>(output, rect);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error(Properties.Resources.Log_PredictImageResizeFailed, ex, false);
                output?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// 初始化 <see cref="ImageSizeCalculater"/> 类。
        /// </summary>
        public ImageSizeCalculater()
        {
            
        }

        /// <summary>
        /// 默认基本尺寸。
        /// </summary>
        private const int DefaultBaseSize = 8;
    }
}
