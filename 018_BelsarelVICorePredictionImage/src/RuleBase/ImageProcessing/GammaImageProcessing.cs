/*
 * Holds a gamma value and, on Process, applies it to the image in place through GammaImage after
 * clamping it to the range 0.01 to 6.9. The clamp never changes the stored Gamma property, so a
 * serialized value outside the range is kept as it was written.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// ガンマ画像処理クラス
    /// </summary>
    [Serializable]
    [DataContract]
    public class GammaImageProcessing : IImageProcessing
    {
        #region Field

        /// <summary>
        /// ガンマ値
        /// </summary>
        private double _Gamma = 0.0;

        #endregion

        #region Constant

        /// <summary>
        /// ガンマ値の最小値
        /// </summary>
        private const double MinGamma = 0.01;

        /// <summary>
        /// ガンマ値の最大値
        /// </summary>
        private const double MaxGamma = 6.9;

        #endregion

        #region Property

        /// <summary>
        /// ガンマ値
        /// </summary>
        [DataMember(Name = "gamma")]
        public double Gamma
        {
            get { return _Gamma; }
            set { _Gamma = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="gamma">ガンマ値</param>
        public GammaImageProcessing(double gamma)
        {
            _Gamma = gamma;
        }

        #endregion

        #region Processing

        /// <summary>
        /// 指定の画像に対してガンマ画像処理を行う
        /// </summary>
        /// <param name="image">対象の画像</param>
        public void Process(IImage image)
        {
            if (image == null)
                throw new ArgumentNullException(nameof(image));

            try
            {
                // Clamps to [MinGamma, MaxGamma]: a Gamma of 0 becomes 0.01, 10 becomes 6.9 and
                // 1.5 passes unchanged, so GammaImage never receives zero or a negative value.
                var gamma = Math.Min(Math.Max(Gamma, MinGamma), MaxGamma);
                image.GammaImage(gamma);
            }
            catch (Exception ex)
            {
                // A failure inside GammaImage is logged with its exception and rethrown unchanged
                // to the caller.
                LogManager.Logger.Error("ガンマ画像処理中に例外が発生しました", ex);
                throw;
            }
        }

        #endregion
    }
}
