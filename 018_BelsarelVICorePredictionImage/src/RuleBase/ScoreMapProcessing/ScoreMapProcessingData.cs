/*
 * Stores one step of a score-map rule chain by pairing a method enum with the processing object
 * that carries out that step. The base class records the rule type as ScoreMapProcessing along
 * with the step number. ScoreMapProcessingDataList uses that number for range selection and uses
 * the method to skip Input steps. The KnownType list names the concrete processing classes the
 * data contract serializer may find behind the interface-typed ScoreMapProcessing member. A new
 * processing class has to be added there before it can be deserialized.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;

using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

/// <summary>
/// スコアマップ版のルールベースのデータを扱うクラスです。
/// </summary>
[DataContract]
[KnownType(typeof(GaussianScoreMapProcessing))]
[KnownType(typeof(MedianScoreMapProcessing))]
[KnownType(typeof(MeanScoreMapProcessing))]
[KnownType(typeof(BilateralScoreMapProcessing))]
[KnownType(typeof(SobelScoreMapProcessing))]
[KnownType(typeof(LaplacianScoreMapProcessing))]
[KnownType(typeof(PrewittScoreMapProcessing))]
[KnownType(typeof(DilateScoreMapProcessing))]
[KnownType(typeof(ErodeScoreMapProcessing))]
[KnownType(typeof(OpeningScoreMapProcessing))]
[KnownType(typeof(ClosingScoreMapProcessing))]
[KnownType(typeof(BinarizationScoreMapProcessing))]
[KnownType(typeof(BinarizationAdaptiveScoreMapProcessing))]
[KnownType(typeof(WaterShedScoreMapProcessing))]
[KnownType(typeof(BlobScoreMapProcessing))]
[KnownType(typeof(ResizeScoreMapProcessing))]
[KnownType(typeof(FillScoreMapProcessing))]
[Serializable]
public class ScoreMapProcessingData : RuleBaseData
{
    #region フィールド

    /// <summary>
    /// Read by ScoreMapProcessingDataList to skip Input steps and by GetCategoryType to group
    /// steps. Nothing here checks that it matches the concrete type of _ScoreMapProcessing.
    /// </summary>
    private ScoreMapProcessingMethod _ScoreMapProcessingMethod;
    /// <summary>
    /// The object whose Process call is made for this step. It is serialized through the interface,
    /// which is why the KnownType attributes are needed.
    /// </summary>
    private IScoreMapProcessing _ScoreMapProcessing;

    #endregion フィールド

    #region プロパティ

    /// <summary>
    /// ScoreMapProdessingMethodを取得・設定します。
    /// </summary>
    [DataMember(Name = "scoreMapProcessingMethod")]
    public ScoreMapProcessingMethod ScoreMapProcessingMethod
    {
        get => _ScoreMapProcessingMethod;
        set => _ScoreMapProcessingMethod = value;
    }

    /// <summary>
    /// ScoreMapProcessingを取得・設定します。
    /// </summary>
    [DataMember(Name = "scoreMapProcessing")]
    public IScoreMapProcessing ScoreMapProcessing
    {
        get => _ScoreMapProcessing;
        set => _ScoreMapProcessing = value;
    }

    #endregion プロパティ

    #region コンストラクタ

    /// <summary>
    /// <see cref="ScoreMapProcessingData"/>クラスの新しいインスタンスを作成します。
    /// </summary>
    /// <param name="scoreMapProcessingMethod">スコアマップ前処理手法</param>
    /// <param name="scoreMapProcessing">スコアマップ前処理</param>
    /// <param name="number">前処理番号</param>
    public ScoreMapProcessingData(ScoreMapProcessingMethod scoreMapProcessingMethod, IScoreMapProcessing scoreMapProcessing, int number)
        : base(RuleBaseType.ScoreMapProcessing, number) 
    {
        // Both values are stored as given. A null processing object is accepted here and would
        // only fail later, when the list calls Process on it.
        _ScoreMapProcessingMethod = scoreMapProcessingMethod;
        _ScoreMapProcessing = scoreMapProcessing;
    }

    #endregion コンストラクタ
}
