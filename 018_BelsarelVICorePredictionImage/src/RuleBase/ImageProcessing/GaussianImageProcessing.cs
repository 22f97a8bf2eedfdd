/*
 * Carries a kernel size and a sigma and, on Process, forwards both unchanged to the image's
 * GaussianFilter, which alters the image in place. Neither value is range-checked here, so any
 * limit on them is left to GaussianFilter; an exception from it is logged and rethrown.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// ガウシアンフィルタ画像処理クラス
    /// </summary>
    [Serializable]
    [DataContract]
    public class GaussianImageProcessing : IImageProcessing
    {
        #region Field

        /// <summary>
        /// カーネルサイズ
        /// </summary>
        private int _KernelSize = 0;

        /// <summary>
        /// シグマ値
        /// </summary>
        private double _Sigma = 0.0;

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

        /// <summary>
        /// シグマ値
        /// </summary>
        [DataMember(Name = "sigma")]
        public double Sigma
        {
            get { return _Sigma; }
            set { _Sigma = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="kernelSize">カーネルサイズ</param>
        /// <param name="sigma">シグマ値</param>
        public GaussianImageProcessing(int kernelSize, double sigma)
        {
            _KernelSize = kernelSize;
            _Sigma = sigma;
        }

        #endregion

        #region Processing

        /// <summary>
        /// 指定の画像に対してガウシアンフィルタ画像処理を行う
        /// </summary>
        /// <param name="image">対象の画像</param>
        public void Process(IImage image)
        {
            // A null image throws before the try, so unlike a filter failure it is not logged.
            if (image == null)
                throw new ArgumentNullException(nameof(image));

            try
            {
                // KernelSize and Sigma are passed in this order, exactly as stored, whether they
                // were set by the constructor or restored from the kernelSize and sigma data
                // members.
                image.GaussianFilter(KernelSize, Sigma);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("ガウシアンフィルタ画像処理中に例外が発生しました", ex);
                throw;
            }
        }

        #endregion
    }
}
