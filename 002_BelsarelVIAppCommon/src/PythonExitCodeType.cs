#pragma warning disable 1591

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// Pythonに終了コードを設定した時に対応するエラーの種類を表します。
    /// </summary>
    public enum PythonExitCodeType
    {
        /// <summary>学習完了</summary>
        Complete = 0,
        /// <summary>その他学習中のエラー</summary>
        ExceptionError = 1,
        /// <summary>学習時にCUDAメモリ不足エラー</summary>
        CUDAOutOfMemoryError = 2,
        /// <summary>チャネル数不一致での学習エラー</summary>
        TrainingChannelMismatchError = 3,
        /// <summary>Gradient nanやinfでのtrainingエラー</summary>
        TrainingGradientError = 4
    }
}

#pragma warning restore 1591
