using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI
{
    /// <summary>
    /// 画像比較したい範囲の倍率値及びオフセット値を提供します。
    /// </summary>
    [Serializable]
    [DataContract]
    public class Comparator 
    {
        /// <summary>
        /// 比較処理するときのスケール値
        /// </summary>
        [DataMember]
        public double Scale { get; set; }

        /// <summary>
        /// 比較処理するときのオフセット値
        /// </summary>
        [DataMember]
        public double? Offset { get; set; }

    }
}
