/*
 * Abstract base for mask preprocessing steps. It holds the serialized settings (type, class name,
 * colour, inherit flag) that subclasses read in Process. CreateMaskImage is the shared helper that
 * builds a mask image either from an inherited mask or from a blank one. It also carries a dispose
 * pattern that calls the overridable Release hook at most once.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using System;
using System.Drawing;

namespace Belsarel.VI.Core.Prediction.Image.Preprocessing
{
    /// <summary>
    /// 遮罩处理基类
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public abstract class MaskProcessor : IMaskProcessor, IDisposable
    {
        /// <summary>
        /// 已释放
        /// </summary>
        private bool _DisposedValue = false;

        /// <inheritdoc />
        public abstract ProcessingImageBuffer Process(ProcessingImageBuffer imageBuffer);

        /// <summary>
        /// 遮罩Type
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "maskType")]
        public MaskType MaskType { get; protected set; }

        /// <summary>
        /// 类名
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "className")]
        public string? ClassName { get; set; }

        /// <summary>
        /// 遮罩颜色
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "maskColor")]
        public MaskColor MaskColor { get; set; }

        /// <summary>
        /// 是否继承遮罩
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "isInherit")]
        public bool IsInherit { get; set; } = true;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="maskType"></param>
        /// <param name="isInherit"></param>
        protected MaskProcessor(MaskType maskType, bool isInherit)
        {
            // MaskType has a protected setter, so outside this hierarchy it is fixed at
            // construction.
            MaskType = maskType;
            this.IsInherit = isInherit;
        }

        /// <summary>
        /// 创建遮罩图像
        /// </summary>
        /// <param name="preprocessingImage"></param>
        /// <param name="imageBuffer"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException"></exception>
        protected IImage CreateMaskImage(IImage preprocessingImage, ProcessingImageBuffer imageBuffer)
        {
            if (imageBuffer is null)
            {
                throw new ArgumentNullException(nameof(imageBuffer));
            }

            // A new mask is built from the buffer's existing mask only when one exists and
            // inheritance is enabled. Otherwise it starts from a blank image. In both cases the
            // pixels selected by preprocessingImage are filled black.
            if (imageBuffer.MaskImage is not null && IsInherit)
            {
                return imageBuffer.MaskImage.CreateFillMaskImage(preprocessingImage, Color.Black);
            }

            // The blank base matches the buffer image's size with every pixel at 255. For example,
            // a 640x480 image yields a 640x480 grey rectangle of value 255.
            var maskedImage = OpenCvImage.CreateGrayRectangle(imageBuffer.Image.Width, imageBuffer.Image.Height, 255);
            // The return value of the fill is not used, so this call fills maskedImage in place
            // before it is returned.
            maskedImage.FillMaskImage(preprocessingImage, Color.Black);
            return maskedImage;
        }

        /// <summary>
        /// 释放托管资源
        /// </summary>
        protected virtual void Release()
        {
        }

        /// <inheritdoc />
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls no-ops. Release runs only on the first call
            // with disposing true.
            if (!_DisposedValue)
            {
                if (disposing)
                {
                    Release();
                }

                _DisposedValue = true;
            }
        }

        /// <inheritdoc />
        public void Dispose()
        {
            Dispose(true);
            // This tells the garbage collector that finalization is not needed once resources have
            // been released here.
            GC.SuppressFinalize(this);
        }
    }
}
