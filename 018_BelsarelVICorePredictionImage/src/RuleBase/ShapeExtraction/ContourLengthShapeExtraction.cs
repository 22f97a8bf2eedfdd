/*
 * Filters a ContourList by contour length. Process asks the list to compute lengths and then to
 * check them against the MinLength to MaxLength range, with IsOutRange deciding which side of that
 * range the check uses. The three settings are serialized as minLength, maxLength and isOutRange.
 * Data contract deserialization skips the constructor, so absent members stay at 0 or false.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
#region USING

#endregion

/// <summary>
/// 輪郭長さ形状抽出クラス
/// </summary>
[Serializable , DataContract]
public class ContourLengthShapeExtraction : IShapeExtraction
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
    /// <param name="minLength">最小値</param>
    /// <param name="maxLength">最大値</param>
    /// <param name="isOutRange">範囲外</param>
    public ContourLengthShapeExtraction(double minLength, double maxLength, bool isOutRange)
    {
        // The constructor copies the values without validating them. A minLength larger than
        // maxLength is passed on as is.
        this._MinLength = minLength;
        this._MaxLength = maxLength;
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
        // A null argument fails here, outside the try, so it is not logged.
        if (contourList is null)
        {
            throw new System.ArgumentNullException(nameof(contourList));
        }

        try
        {
            // CalculateLength is called with no arguments. The thresholds are used only by
            // CheckLength, which runs after it on the same list.
            contourList.CalculateLength();
            contourList.CheckLength(this._MinLength, this._MaxLength, this._IsOutRange);
        }
        catch(System.Exception e)
        {
            // The error is logged under this class and method name, then rethrown with throw,
            // which keeps the original stack trace.
            VI.Core.Logging.LogManager.Logger.Error($"{nameof(ContourLengthShapeExtraction)}.{nameof(Process)}", e, false);
            throw;

        }
    }
    #endregion
}
