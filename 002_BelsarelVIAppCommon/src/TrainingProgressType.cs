#pragma warning disable 1591

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 学習進捗種別を表します。
    /// </summary>
    public enum TrainingProgressType
    {
        /// <summary>不明</summary>
        Unknown,
        /// <summary>予測モデル生成</summary>
        PredictModel,
        /// <summary>セグメンテーションクラス判定用モデル生成</summary>
        Embedding,
        /// <summary>セグメンテーションクラス判定用モデル生成</summary>
        CalculateRange
    }
}

#pragma warning restore 1591
