/*
 * Holds a kernel size and, on Process, applies the image's LaplacianFilter with it in place. The
 * size is not checked here, so any limit comes from the filter itself, and its exceptions are
 * logged and rethrown.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// ラプラシアン画像処理クラス
    /// </summary>
    [Serializable]
    [DataContract]
    public class LaplacianImageProcessing : IImageProcessing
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
        public LaplacianImageProcessing(int kernelSize)
        {
            _KernelSize = kernelSize;
        }

        #endregion

        #region Processing

        /// <summary>
        /// 指定の画像に対してラプラシアン画像処理を行う
        /// </summary>
        /// <param name="image">対象の画像</param>
        public void Process(IImage image)
        {
            // A null image is rejected before the try, so that case is not logged.
            if (image == null)
                throw new ArgumentNullException(nameof(image));

            try
            {
                // KernelSize is read through the property, so a value set after construction or
                // restored from the kernelSize data member takes effect.
                image.LaplacianFilter(KernelSize);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("ラプラシアン画像処理中に例外が発生しました", ex);
                throw;
            }
        }

        #endregion
    }
}
