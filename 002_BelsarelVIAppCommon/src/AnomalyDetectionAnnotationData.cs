using Belsarel.VI.Core.Data;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 異常検知種別のアノテーションデータクラスです。
    /// </summary>
    public class AnomalyDetectionAnnotationData : SegmentationAnnotationData
    {
        #region プロパティ

        /// <inheritdoc/>
        /// <remarks>
        /// <see cref="DetectStatus"/>が<see cref="DetectStatus.Undetected"/>または<see cref="DetectStatus.Detect"/>の場合は"False"となります。
        /// </remarks>
        public override bool IsTrainable
            => DetectStatus is DetectStatus.Undetected or DetectStatus.Detect
                ? false
                : true;

        #endregion
    }
}
