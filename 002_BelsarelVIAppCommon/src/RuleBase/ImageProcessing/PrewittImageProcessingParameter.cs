using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    /// <summary>
    /// Prewitt フィルタによる画像処理用パラメータです。
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class PrewittImageProcessingParameter : ImageProcessingParameter
    {
        #region コンストラクタ
        /// <summary>
        /// 前の画像までの順序番号を指定して、Prewitt フィルタによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        public PrewittImageProcessingParameter(int number)
    : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Prewitt, number)
        {
        }
        #endregion
    }
}
