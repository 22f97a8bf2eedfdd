/*
 * Holds an integer coefficient and, on Process, sharpens the image in place by passing it to the
 * image's UnSharpMaskingFilter. The coefficient is not range-checked here, and any exception from
 * the filter is logged and rethrown.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// 鮮鋭化フィルタ画像処理クラス
    /// </summary>
    [Serializable]
    [DataContract]
    public class SharpnessImageProcessing : IImageProcessing
    {
        #region Field

        /// <summary>
        /// 係数
        /// </summary>
        private int _K = 0;

        #endregion

        #region Property

        /// <summary>
        /// 係数
        /// </summary>
        [DataMember(Name = "k")]
        public int K
        {
            get { return _K; }
            set { _K = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="k">係数</param>
        public SharpnessImageProcessing(int k)
        {
            _K = k;
        }

        #endregion

        #region Processing

        /// <summary>
        /// 指定の画像に対して鮮鋭化フィルタ画像処理を行う
        /// </summary>
        /// <param name="image">対象の画像</param>
        public void Process(IImage image)
        {
            // A null input is rejected before the try and is not logged.
            if (image == null)
                throw new ArgumentNullException(nameof(image));

            try
            {
                // K is an int and is passed unchanged, so fractional strengths cannot be expressed
                // through this class; it is stored under the data member name k.
                image.UnSharpMaskingFilter(K);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("鮮鋭化フィルタ画像処理中に例外が発生しました", ex);
                throw;
            }
        }

        #endregion
    }
}
