/*
 * Filters a ContourList by count. Process asks the list to compute a count and then to check it
 * against the MinCount to MaxCount range, passing IsOutRange with it. The settings are integers
 * and a flag, serialized as minCount, maxCount and isOutRange. Data contract deserialization does
 * not call the constructor, so any absent member is left at 0 or false.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
#region USING

#endregion

/// <summary>
/// 個数形状抽出クラス
/// </summary>
[Serializable , DataContract]
public class CountShapeExtraction : IShapeExtraction
{
    #region PROPERTIES
    /// <summary>
    /// 最小閾値を取得または設定
    /// </summary>
    [DataMember(Name="minCount")]
    public int MinCount 
    {
        get
        {
            return this._MinCount;
        }

        set
        {
            this._MinCount = value;
        }
    }
    
    /// <summary>
    /// 最大閾値を取得または設定
    /// </summary>
    [DataMember(Name="maxCount")]
    public int MaxCount 
    {
        get
        {
            return this._MaxCount;
        }

        set
        {
            this._MaxCount = value;
        }
    }

    /// <summary>
    /// 範囲外かどうかを取得または設定
    /// </summary>
    [DataMember(Name="isOutRange")]
    public bool IsOutRange
    {
        get 
        {
            return this._IsOutRange;
        }

        set
        {
            this._IsOutRange = value;
        }
    }
    #endregion

    #region FIELDS
    /// <summary>
    /// 最小閾値
    /// </summary>
    int _MinCount;

    /// <summary>
    /// 最大閾値
    /// </summary>
    int _MaxCount;

    /// <summary>
    /// 範囲外かどうか
    /// </summary>
    bool _IsOutRange;
    #endregion

    #region CONSTRUCTOR
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="minCount">最小閾値</param>
    /// <param name="maxCount">最大閾値</param>
    /// <param name="isOutRange">範囲外かどうか</param>
    public CountShapeExtraction(int minCount, int maxCount, bool isOutRange)
    {
        // The constructor stores the three values without checking them against each other.
        this._MinCount   = minCount;
        this._MaxCount   = maxCount;
        this._IsOutRange = isOutRange;
    }
    #endregion

    #region METHODS
    /// <summary>
    /// 形状抽出処理
    /// </summary>
    /// <param name="contourList">輪郭リスト</param>
    public void Process(ContourList contourList)
    {
        // A null list is rejected here, before the logged try block.
        if (contourList is null)
        {
            throw new ArgumentNullException(nameof(contourList));
        }

        try
        {
            // The count is computed first. The range check then runs on the same list.
            contourList.CalculateCount();
            contourList.CheckCount(this._MinCount, this._MaxCount, this._IsOutRange);
        }
        catch(System.Exception e)
        {
            // The failure is logged under this class and method name, and the bare throw passes
            // the original exception up unchanged.
            VI.Core.Logging.LogManager.Logger.Error($"{nameof(CountShapeExtraction)}.{nameof(Process)}", e, false);
            throw;

        }
    }
    #endregion
}
