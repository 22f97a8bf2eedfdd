/*
 * Holds a kernel size and, on Process, applies the image's MedianFilter with it in place. The size
 * is not validated here, so any restriction comes from MedianFilter, whose exceptions are logged
 * and rethrown.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// メディアンフィルタ画像処理クラス
    /// </summary>
    [Serializable]
    [DataContract]
    public class MedianImageProcessing : IImageProcessing
    {
        #region Field

        /// <summary>
        /// カーネルサイズ
        /// </summary>
        private int _KernelSize = 0;

        #endregion

        #region Property

        /// <summary>
        /// カーネルサイズ
        /// </summary>
        [DataMember(Name = "kernelSize")]
        public int KernelSize
        {
            get { return _KernelSize; }
            set { _KernelSize = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="kernelSize">カーネルサイズ</param>
        public MedianImageProcessing(int kernelSize)
        {
            _KernelSize = kernelSize;
        }

        #endregion

        #region Processing

        /// <summary>
        /// 指定の画像に対してメディアンフィルタ画像処理を行う
        /// </summary>
        /// <param name="image">対象の画像</param>
        public void Process(IImage image)
        {
            // A null input throws ArgumentNullException before the try, outside the logging.
            if (image == null)
                throw new ArgumentNullException(nameof(image));

            try
            {
                // The current KernelSize value is used, so changing it between calls affects the
                // next run without rebuilding the object.
                image.MedianFilter(KernelSize);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("メディアンフィルタ画像処理中に例外が発生しました", ex);
                throw;
            }
        }

        #endregion
    }
}
