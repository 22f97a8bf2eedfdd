#pragma warning disable 1591

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 学習モデルの学習状態を表します。
    /// </summary>
    public enum TrainingStatus
    {
        /// <summary>未学習</summary>
        Pending,
        /// <summary>学習中</summary>
        Running,
        /// <summary>待機状態</summary>
        Standby,
        /// <summary>学習一時停止中</summary>
        Stopped,
        /// <summary>学習完了</summary>
        Finished,
        /// <summary>何らかの理由で破損している</summary>
        Corrupted
    }
}

#pragma warning restore 1591
