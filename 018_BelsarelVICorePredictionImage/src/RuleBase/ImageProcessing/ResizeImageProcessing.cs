/*
 * Scales an image in place by an integer factor held in ResizeSize, using the stored interpolation
 * mode. A positive factor divides both dimensions, a negative one multiplies them by its
 * magnitude, and a null factor leaves the image untouched. Both dimensions change by the same
 * factor, so the aspect ratio is kept apart from integer truncation.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// リサイズ画像処理クラス
    /// </summary>
    [Serializable]
    [DataContract]
    public class ResizeImageProcessing : IImageProcessing
    {
        #region Field

        /// <summary>
        /// リサイズのサイズ
        /// </summary>
        private int? _ResizeSize = null;

        /// <summary>
        /// サイズ変更時の補間改良法
        /// </summary>
        private ResizeMode _ResizeMode = 0;

        #endregion

        #region Property

        /// <summary>
        /// リサイズのサイズ
        /// </summary>
        [DataMember(Name = "resizeSize")]
        public int? ResizeSize
        {
            get { return _ResizeSize; }
            set { _ResizeSize = value; }
        }

        /// <summary>
        /// サイズ変更時の補間改良法
        /// </summary>
        [DataMember(Name = "resizeMode")]
        public ResizeMode ResizeMode
        {
            get { return _ResizeMode; }
            set { _ResizeMode = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="resizeSize">リサイズのサイズ</param>
        /// <param name="resizeMode">リサイズの補間法</param>
        public ResizeImageProcessing(int? resizeSize, ResizeMode resizeMode)
        {
            _ResizeSize = resizeSize;
            _ResizeMode = resizeMode;
        }

        #endregion

        #region Processing

        /// <summary>
        /// 指定の画像に対してリサイズ画像処理を行う
        /// </summary>
        /// <param name="image">対象の画像</param>
        public void Process(IImage image)
        {
            if (image == null)
                throw new ArgumentNullException(nameof(image));

            try
            {
                // With no factor set there is no resize at all, not even a call to Resize.
                if (!ResizeSize.HasValue)
                    return;

                var width = image.Width;
                var height = image.Height;
                var size = ResizeSize.Value;

                if (size > 0)
                {
                    // Integer division truncates: 640x480 with size 2 gives 320x240, and 641x481
                    // with size 3 gives 213x160.
                    width /= size;
                    height /= size;
                }
                else if (size < 0)
                {
                    // A negative size enlarges the image: 640x480 with size -3 gives 1920x1440.
                    width *= -size;
                    height *= -size;
                }
                
                // A size of 0 arrives here with the original width and height, so Resize is still
                // called, with the same dimensions.
                image.Resize(width, height, ResizeMode);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("リサイズ画像処理中に例外が発生しました", ex);
                throw;
            }
        }

        #endregion
    }
}
