namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 画像 1 枚分の推論結果データを表すインターフェイスです。
    /// </summary>
    public interface IPredictionData
    {
        /// <summary>推論に要した時間</summary>
        TimeSpan ProcessingTime { get; }

        /// <summary>推論開始時刻</summary>
        DateTime StartTime { get; set; }

        /// <summary>推論終了時刻</summary>
        DateTime EndTime { get; set; }

        /// <summary>推論のタスク種別</summary>
        TaskType PredictionType { get; }

        /// <summary>推論に使用したモデルの学習開始時刻</summary>
        DateTime? PredictionModelTrainingStartTime { get; set; }
    }
}
