/*
 * Has no settings: Process applies the image's PrewittFilter in place, logging and rethrowing any
 * exception from it.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    ///「Prewitt画像処理クラス
    /// </summary>
    [Serializable]
    [DataContract]
    public class PrewittImageProcessing : IImageProcessing
    {
        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PrewittImageProcessing()
        {
        }

        #endregion

        #region Processing

        /// <summary>
        /// 指定の画像に対してPrewitt画像処理を行う
        /// </summary>
        /// <param name="image">対象の画像</param>
        public void Process(IImage image)
        {
            // A null image throws before the try, so that case is not logged.
            if (image == null)
                throw new ArgumentNullException(nameof(image));

            try
            {
                // No argument is passed, so every instance behaves the same and no data members
                // are serialized.
                image.PrewittFilter();
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("Prewitt画像処理中に例外が発生しました", ex);
                throw;
            }
        }

        #endregion
    }
}
