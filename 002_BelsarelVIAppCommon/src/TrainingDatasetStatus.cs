#pragma warning disable 1591

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 学習データセット状態を表します。
    /// </summary>
    public enum TrainingDatasetStatus
    {
        /// <summary>エラー</summary>
        Error = 0,

        /// <summary>学習可能</summary>
        Trainable = 1,

        /// <summary>データは未登録</summary>
        NoData = 2,

        /// <summary>セグメンテーション、教師データが不足</summary>
        SegmentationNoDetectDataError = 3,

        /// <summary>全てのクラスのデータ存在していない</summary>
        ClassificationNotAllClass = 4,

        /// <summary>入力データの教示が不足</summary>
        AnomalyDetectionNotEnoughError = 5,

        /// <summary>データが10000個より大きくなった</summary>
        AnomalyDetectionOverSizeLimit = 6,

        /// <summary>メモリー不足</summary>
        AnomalyDetectionTrainningMemoryShortage = 7,

        /// <summary>チャネル数不一致</summary>
        ChannelMismatch = 8,
        
        /// <summary>cropサイズとtrainサイズが異なるセテグメンテーションデータがある</summary>
        SegmentationCropSizeError =9
    }
}

#pragma warning restore 1591
