#pragma warning disable 1591

namespace Belsarel.VI.App.Common.Training
{
    /// <summary>
    /// 学習領域考え方を表します。
    /// </summary>
    public enum TrainingAreaType
    {
        /// <summary>解析領域</summary>
        AnalysisArea,
        /// <summary>自由に設定ある領域</summary>
        FreeArea,
        /// <summary>グリッド領域</summary>
        GridArea
    }
}

#pragma warning restore 1591
