/*
 * Filters a ContourList by line density. Process asks the list to compute density values and then
 * to check them against the MinDensity to MaxDensity range, with IsOutRange passed through. The
 * settings are serialized as minDensity, maxDensity and isOutRange. When read through the data
 * contract serializer, the constructor is skipped, and members missing from the data remain 0 or
 * false.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
#region USING

#endregion

/// <summary>
/// 線密度形状抽出クラス
/// </summary>
[Serializable , DataContract]
public class LineDensityShapeExtraction : IShapeExtraction
{ 
    #region PROPERTIES
    /// <summary>
    /// 最小閾値を取得または設定
    /// </summary>
    [DataMember(Name="minDensity")]
    public double MinDensity
    {
        get
        {
            return this._MinDensity;
        }

        set
        {
            this._MinDensity = value;
        }
    }

    /// <summary>
    /// 最大閾値を取得または設定
    /// </summary>
    [DataMember(Name="maxDensity")]
    public double MaxDensity
    {
        get
        {
            return this._MaxDensity;
        }

        set
        {
            this._MaxDensity = value;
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
    double _MinDensity;

    /// <summary>
    /// 最大閾値
    /// </summary>
    double _MaxDensity;

    /// <summary>
    /// 範囲外かどうか
    /// </summary>
    bool _IsOutRange;
    #endregion

    #region CONSTRUCTOR
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="minDensity">最小閾値</param>
    /// <param name="maxDensity">最大閾値</param>
    /// <param name="isOutRange">範囲外かどうか</param>
    public LineDensityShapeExtraction(double minDensity, double maxDensity, bool isOutRange)
    {
        // The constructor copies the arguments without validation. An inverted range reaches the
        // check as is.
        this._MinDensity = minDensity;
        this._MaxDensity = maxDensity;
        this._IsOutRange = isOutRange;
    }
    #endregion

    #region METHODS
    /// <summary>
    /// 線密度形状抽出処理
    /// </summary>
    /// <param name="contourList">輪郭リスト</param>
    public void Process(ContourList contourList)
    {
        // A null list is rejected before the logged block, so it throws without a log entry.
        if (contourList is null)
        {
            throw new System.ArgumentNullException(nameof(contourList));
        }

        try
        {
            // The calculation takes no arguments and runs before the check on the same list. Only
            // the check uses this class's thresholds.
            contourList.CalculateLineDensity();
            contourList.CheckLineDensity(this._MinDensity, this._MaxDensity, this._IsOutRange);
        }
        catch(System.Exception e)
        {
            // The exception is logged under this class and method name, then rethrown unchanged.
            VI.Core.Logging.LogManager.Logger.Error($"{nameof(LineDensityShapeExtraction)}.{nameof(Process)}", e, false);
            throw;
        }
    }
    #endregion
}
