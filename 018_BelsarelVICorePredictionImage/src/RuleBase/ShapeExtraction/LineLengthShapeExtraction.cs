/*
 * Filters a ContourList by line length. Process has the list compute line lengths and then check
 * them against the MinLength to MaxLength range, passing IsOutRange along. The settings are
 * serialized as minLength, maxLength and isOutRange. Data contract deserialization does not call
 * the constructor, so any absent member keeps 0 or false.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
#region USING

#endregion

/// <summary>
/// 線長さ形状抽出クラス
/// </summary>
[Serializable, DataContract]
public class LineLengthShapeExtraction : IShapeExtraction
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
    public LineLengthShapeExtraction(double minLength, double maxLength, bool isOutRange)
    {
        // The constructor stores the values as passed. It does not compare minLength with
        // maxLength.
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
        // A null list throws before the try block, so this case is not logged.
        if (contourList is null)
        {
            throw new System.ArgumentNullException(nameof(contourList));
        }

        try
        {
            // The line-length calculation runs first with no settings from this class. The range
            // check that follows runs on the same list.
            contourList.CalculateLineLength();
            contourList.CheckLineLength(this._MinLength, this._MaxLength, this._IsOutRange);
        }
        catch(System.Exception e)
        {
            // Any failure is logged under this class and method name, then rethrown with throw, so
            // the original exception and stack trace reach the caller.
            VI.Core.Logging.LogManager.Logger.Error($"{nameof(LineLengthShapeExtraction)}.{nameof(Process)}", e, false);
            throw;
        }
    }
    #endregion
}
