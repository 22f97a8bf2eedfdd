/*
 * Filters a ContourList by the distance between its two farthest points. Process has the list
 * compute that distance and then check it against the MinLength to MaxLength range, with
 * IsOutRange passed through. The doubles and the flag are serialized as minLength, maxLength and
 * isOutRange. A deserialized instance bypasses the constructor, so a missing member stays 0 or
 * false.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
#region USING

#endregion

/// <summary>
/// 最も遠い2点間の距離形状抽出クラス
/// </summary>
[Serializable , DataContract]
public class FarthestDistanceShapeExtraction : IShapeExtraction
{
    #region PROPERTIES
    /// <summary>
    /// 最小閾値を取得または設定
    /// </summary>
    [DataMember(Name="minLength")]
    public double MinLength
    {
        get
        {
            return this._MinLength;
        }
        set
        {
            this._MinLength = value;
        }
    }

    /// <summary>
    /// 最大閾値を取得または設定
    /// </summary>
    [DataMember(Name="maxLength")]
    public double MaxLength
    {
        get
        {
            return this._MaxLength;
        }

        set
        {
            this._MaxLength = value;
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
    double _MinLength;

    /// <summary>
    /// 最大閾値
    /// </summary>
    double _MaxLength;

    /// <summary>
    /// 範囲外かどうか
    /// </summary>
    bool _IsOutRange;
    #endregion

    #region CONSTRUCTOR
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="minLength">最小閾値</param>
    /// <param name="maxLength">最大閾値</param>
    /// <param name="isOutRange">範囲外かどうか</param>
    public FarthestDistanceShapeExtraction(double minLength, double maxLength, bool isOutRange)
    {
        // The values are assigned as given. The range is not validated, so an inverted pair
        // reaches the check unchanged.
        this._MinLength = minLength;
        this._MaxLength    = maxLength;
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
        // A null argument is rejected before the try block, so it is not logged.
        if (contourList is null)
        {
            throw new System.ArgumentNullException(nameof(contourList));
        }

        try
        {
            // The farthest distance is calculated without any settings from this class. The
            // thresholds apply only in the check that runs next on the same list.
            contourList.CalculateFarthestDistance();
            contourList.CheckFarthestDistance(this._MinLength, this._MaxLength, this._IsOutRange);
        }
        catch (System.Exception e)
        {
            // Any exception is logged under this class and method name, then rethrown with throw,
            // which keeps its stack trace.
            VI.Core.Logging.LogManager.Logger.Error($"{nameof(FarthestDistanceShapeExtraction)}.{nameof(Process)}", e, false);
            throw;
        }
    }
    #endregion
}
