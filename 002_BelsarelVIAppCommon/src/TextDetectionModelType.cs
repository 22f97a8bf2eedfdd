#pragma warning disable 1591

namespace Belsarel.VI.App.Common;

/// <summary>
/// テキスト検出モデル種別を表します。
/// </summary>
public enum TextDetectionModelType
{
    /// <summary>事前学習済みAIモデル</summary>
    PretrainedAI,
    /// <summary>WindowsEmbedded</summary>
    WindowsEmbedded
}

#pragma warning restore 1591
