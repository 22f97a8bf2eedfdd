#pragma warning disable 1591

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// タスク種別を表します。
    /// </summary>
    public enum TaskType
    {
        /// <summary>処理なし</summary>
        None,
        /// <summary>画像入力</summary>
        InputImage,
        /// <summary>分類処理</summary>
        Classification,
        /// <summary>セグメンテーション処理</summary>
        Segmentation,
        /// <summary>物体検出処理</summary>
        Detection,
        /// <summary>異常検知</summary>
        AnomalyDetection,
        /// <summary>画像加工処理</summary>
        ImageProcessing,
        /// <summary>スコアマップ加工処理</summary>
        ScoreMapProcessing,
        /// <summary>形状抽出処理</summary>
        ShapeExtraction,
        /// <summary>位置合わせ処理</summary>
        Alignment,
        /// <summary>スクリプト</summary>
        Script,
        /// <summary>輝度クラス分類</summary>
        LuminanceClassification,
        /// <summary>テキスト検出（入力タスク）</summary>
        TextDetection,
        /// <summary>固定スクリプト</summary>
        FixedScript,
        /// <summary>座標変換</summary>
        ImageTransformation,
        /// <summary>バーコード読み取り</summary>
        BarcodeReader,
        /// <summary>ROI比較処理</summary>
        ROIComparison,
        /// <summary>画像出力</summary>
        OutputImage
    }
}

#pragma warning restore 1591
