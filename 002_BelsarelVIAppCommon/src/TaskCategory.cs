#pragma warning disable 1591

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// タスクカテゴリー種別を表します。
    /// </summary>
    public enum TaskCategory
    {
        /// <summary>処理なし</summary>
        None = 0,
        /// <summary>入力タスクカテゴリー</summary>
        Input = 1,
        /// <summary>機械学習処理タスクカテゴリー</summary>
        MachineLearning = 2,
        /// <summary>ルールベース処理タスクカテゴリー</summary>
        RuleBase = 3,
        /// <summary>テキスト検出カテゴリ</summary>
        TextDetection = 4,
        /// <summary>学習モデルタスクカテゴリー</summary>
        LearnedModel = 5,
        /// <summary>比較タスクカテゴリー</summary>
        Comparison = 6
    }
}

#pragma warning restore 1591
