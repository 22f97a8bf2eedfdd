/*
 * Abstract base for the strategies that pick one base box from a list of comparison boxes. It only
 * records which BaseExtractionType was configured, and each subclass supplies Extract. The ROI
 * comparisons here treat a null result from Extract as having no base box and then change nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Extraction
{
    /// <summary>
    /// 基底処理の抽出方法を設定する処理クラスです。
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class BaseExtraction : IBaseExtraction
    {
        /// <summary>
        /// ベースとなる提出方法
        /// </summary>
        [DataMember(Name = "baseExtractionType")]
        public BaseExtractionType BaseExtractionType { get; set; }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="baseExtractionType">基準矩形の抽出方法の種類です。</param>
        protected BaseExtraction(BaseExtractionType baseExtractionType)
        {
            this.BaseExtractionType = baseExtractionType;
        }

        public abstract ComparisonImageBoundingBox Extract(IReadOnlyList<ComparisonImageBoundingBox> comparisonImageBoundingBoxes);

    }
}
