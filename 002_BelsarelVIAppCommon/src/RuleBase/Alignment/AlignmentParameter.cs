/*
 * Abstract base for alignment settings. It passes RuleBaseType.Alignment and the number to
 * RuleBaseParameter and records which alignment method the subclass uses. That method is
 * serialized as alignmentMethod.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.Alignment;

/// <summary>
/// アライメント処理用のパラメータを表わすクラス
/// </summary>
[Serializable]
[DataContract]
public abstract class AlignmentParameter :
    RuleBaseParameter
{
    #region プロパティ

    /// <summary>
    /// Only the constructor assigns this. The private setter lets data-contract deserialization
    /// restore the value while callers can still only read it.
    /// </summary>
    private AlignmentMethod
        _AlignmentMethod;
    /// <summary>
    /// アライメント手法を取得する。
    /// </summary>
    [DataMember(Name = "alignmentMethod")]
    public AlignmentMethod AlignmentMethod { get => _AlignmentMethod; private set => _AlignmentMethod = value; }

    #endregion

    #region 関数

    /// <summary>
    /// プロテクトコンストラクタ
    /// </summary>
    /// <param name="alignmentMethod">アライメント手法</param>
    /// <param name="number">番号</param>
    protected AlignmentParameter(AlignmentMethod alignmentMethod, int number) :
        base(RuleBaseType.Alignment, number)
    {
        _AlignmentMethod = alignmentMethod;
    }

    #endregion
}
