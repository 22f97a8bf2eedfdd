/*
 * Carries the original image and a dictionary of named score maps into
 * ScoreMapProcessingDataList.Process and reports its rule type as ScoreMapProcessing. It stores
 * the references it is given, so the dictionary may be the same one held by the buffer's output.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase;

using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

/// <summary>
/// ルールベース(スコアマップ)入力データクラスです。
/// </summary>
public class ScoreMapProcessingInputData : IRuleBaseInputData
{
    #region フィールド

    private RuleBaseType _RuleBaseType;
    private IImage _Image;
    private IReadOnlyDictionary<string, Data.IImage> _ScoreMaps;

    #endregion フィールド

    #region IRuleBaseInputData メンバ

    /// <summary>
    /// ルールベースタイプを取得します。
    /// </summary>
    public RuleBaseType RuleBaseType => _RuleBaseType;

    /// <summary>
    /// <see cref="Image"/>を取得します。
    /// </summary>
    public IImage Image => _Image;

    /// <summary>
    /// <see cref="ScoreMaps"/>を取得します。
    /// </summary>
    public IReadOnlyDictionary<string, Data.IImage> ScoreMaps => _ScoreMaps;

    #endregion IRuleBaseInputData メンバ

    #region コンストラクタ

    /// <summary>
    /// <see cref="ScoreMapProcessingInputData"/>クラスの新しいインスタンスを作成します。
    /// </summary>
    /// <param name="image">画像</param>
    /// <param name="scoreMaps">スコアマップの辞書</param>
    public ScoreMapProcessingInputData(IImage image, IReadOnlyDictionary<string, Data.IImage> scoreMaps)
    {
        // The rule type is fixed here and cannot be set by callers.
        _RuleBaseType = RuleBaseType.ScoreMapProcessing;
        _Image = image;
        _ScoreMaps = scoreMaps;
    }

    #endregion コンストラクタ
}
