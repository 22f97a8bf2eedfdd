/*
 * Filters a ContourList by circularity. Process has the list compute circularity and then check it
 * against the MinRate to MaxRate range, with IsOutRange passed through. The rates are doubles,
 * serialized as minRate, maxRate and isOutRange. A deserialized instance skips the constructor and
 * keeps 0 or false for any missing member.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
#region USING

#endregion

/// <summary>
/// 真円度形状抽出クラス
/// </summary>
[Serializable , DataContract]
public class CircularityShapeExtraction : IShapeExtraction
{
    #region PROPERTIES
    /// <summary>
    /// 最小閾値を取得または設定
    /// </summary>
    [DataMember(Name="minRate")]
    public double MinRate 
    {
        get
        {
            return this._MinRate;
        }

        set
        {
            this._MinRate = value;
        }
    }

    /// <summary>
    /// 最大閾値を取得または設定
    /// </summary>
    [DataMember(Name="maxRate")]
    public double MaxRate 
    {
        get
        {
            return this._MaxRate;
        }

        set
        {
            this._MaxRate = value;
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
    double _MinRate;

    /// <summary>
    /// 最大閾値
    /// </summary>
    double _MaxRate;

    /// <summary>
    /// 範囲外かどうか
    /// </summary>
    bool _IsOutRange;
    #endregion

    #region CONSTRUCTOR
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="minRate">最小閾値</param>
    /// <param name="maxRate">最大閾値</param>
    /// <param name="isOutRange">範囲外かどうか</param>
    public CircularityShapeExtraction(double minRate, double maxRate, bool isOutRange)
    {
        // The values are stored as given. Nothing requires minRate to be at most maxRate.
        this._MinRate    = minRate;
        this._MaxRate    = maxRate;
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
        // A null list is rejected outside the try block, so this case is not logged.
        if (contourList is null)
        {
            throw new System.ArgumentNullException(nameof(contourList));
        }

        try
        {
            // The calculation takes no settings from this class. Only the check receives the
            // thresholds, and it runs after the calculation on the same list.
            contourList.CalculateCircularity();
            contourList.CheckCircularity(this._MinRate, this._MaxRate, this._IsOutRange);
        }
        catch(System.Exception e)
        {
            // The exception is logged under this class and method name and then rethrown
            // unchanged, so callers see the original failure.
            VI.Core.Logging.LogManager.Logger.Error($"{nameof(CircularityShapeExtraction)}.{nameof(Process)}", e, false);
            throw;
        }
    }
    #endregion
}
