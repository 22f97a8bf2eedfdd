/*
 * Holds a kernel size and, on Process, smooths the image in place by passing that size to the
 * image's Blur. No range check happens here, so any limit is left to Blur, whose exceptions are
 * logged and rethrown.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// 平均化フィルタ画像処理クラス
    /// </summary>
    [Serializable]
    [DataContract]
    public class MeanImageProcessing : IImageProcessing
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
        public MeanImageProcessing(int kernelSize)
        {
            _KernelSize = kernelSize;
        }

        #endregion

        #region Processing

        /// <summary>
        /// 指定の画像に対して平均化フィルタ画像処理を行う
        /// </summary>
        /// <param name="image">対象の画像</param>
        public void Process(IImage image)
        {
            // A null image fails before the try and is therefore not logged.
            if (image == null)
                throw new ArgumentNullException(nameof(image));

            try
            {
                // Only the single KernelSize is passed, so this class has no separate width and
                // height for the averaging window.
                image.Blur(KernelSize);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("平均化フィルタ画像処理中に例外が発生しました", ex);
                throw;
            }
        }

        #endregion
    }
}
