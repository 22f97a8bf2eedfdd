using System;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Comparison;

/// <summary>
/// 比較ルールリストのインターフェース
/// </summary>
public interface IComparisonDataList : IDisposable
{
    /// <summary>
    /// 比較ルールのリスト
    /// </summary>
    List<IComparisonData> ComparisonDatas { get; }

    /// <summary>
    /// 比較ルールの数
    /// </summary>
    int Count { get; }

    /// <summary>
    /// 現在のインデックス
    /// </summary>
    int CurrentIndex { get; set; }

    /// <summary>
    /// 比較ルールを追加する
    /// </summary>
    void Add(IComparisonData addComparisonData);

    /// <summary>
    /// 番号順に並べ替える
    /// </summary>
    void Sort();

    /// <summary>
    /// 番号が 0 からの連番か確認する
    /// </summary>
    bool CheckNumber();

    /// <summary>
    /// 比較処理を実行する
    /// </summary>
    IComparisonOutputData Process(IComparisonInputData comparisonInputData, int startNumber = int.MinValue, int endNumber = int.MaxValue);

    /// <summary>
    /// 入力データを作成する
    /// </summary>
    IComparisonInputData CreateInputData(ComparisonImageBoundingBoxList comparisonImageBoundingBoxList);
}
