/*
 * Carries the one prediction option, whether to run at half precision, as a data contract stored
 * under the key isHalfPrecision.
 */
using System;

namespace Belsarel.VI.App.Common
{
    // プロジェクトファイルに使用するためシリアライズフラグを追加（2023/4/24）
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class PredictionParameter
    {
        /// <summary>
        /// 半精度で推論するか
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "isHalfPrecision")]
        public bool IsHalfPrecision { get; set; }

        /// <summary>
        /// No parameterless constructor is declared, so code that creates one must supply the flag.
        /// </summary>
        public PredictionParameter(bool isHalfPrecision)
        {
            IsHalfPrecision = isHalfPrecision;
        }
    }
}
