/*
 * Filters a ContourList by contour area. Process first asks the list to compute areas, passing
 * IsExcludeHole into that calculation. It then asks the list to check the areas against the
 * MinArea to MaxArea range, passing IsOutRange into that check. The settings are serialized as
 * minArea, maxArea, isOutRange and isExcludeHole. When the data contract serializer reads them,
 * the constructor is skipped, so any member absent from the data stays zero or false.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
#region USING

#endregion

/// <summary>
/// 面積形状抽出クラス
/// </summary>
[Serializable , DataContract]
public class AreaShapeExtraction : IShapeExtraction
{
    #region PROPERTIES
    /// <summary>
    /// 最小閾値を取得または設定
    /// </summary>
    [DataMember(Name="minArea")]
    public int MinArea
    {
        get
        {
            return this._MinArea;
        }
        set
        {
            this._MinArea = value;
        }
    }

    /// <summary>
    /// 最大閾値を取得または設定
    /// </summary>
    [DataMember(Name="maxArea")]
    public int MaxArea
    {
        get
        {
            return this._MaxArea;
        }

        set
        {
            this._MaxArea = value;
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

    /// <summary>
    /// 穴の内側を除外するかを取得または設定
    /// </summary>
    [DataMember(Name="isExcludeHole")]
    public bool IsExcludeHole
    {
        get
        {
            return this._IsExcludeHole;
        }
        set
        {
            this._IsExcludeHole = value;
        }
    }
    #endregion

    #region FIELDS
    /// <summary>
    /// 最小閾値
    /// </summary>
    int _MinArea;

    /// <summary>
    /// 最大閾値
    /// </summary>
    int _MaxArea;

    /// <summary>
    /// 範囲外かどうか
    /// </summary>
    bool _IsOutRange;

    /// <summary>
    /// 穴の内側を除外するか
    /// </summary>
    bool _IsExcludeHole;
    #endregion

    #region CONSTRUCTOR
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="minArea">最小閾値</param>
    /// <param name="maxArea">最大閾値</param>
    /// <param name="isOutRange">範囲外かどうか</param>
    /// <param name="isExcludeHole">穴の内側を除外するか</param>
    public AreaShapeExtraction(int minArea, int maxArea, bool isOutRange, bool isExcludeHole)
    {
        // The constructor only stores the four values. It does not check that minArea is at most
        // maxArea, so the check receives whatever range is given.
        this._MinArea       = minArea;
        this._MaxArea       = maxArea;
        this._IsOutRange    = isOutRange;
        this._IsExcludeHole = isExcludeHole;
    }
    #endregion

    #region METHODS
    /// <summary>
    /// 形状抽出処理
    /// </summary>
    /// <param name="contourList">輪郭リスト</param>
    public void Process(ContourList contourList)
    {
        // A null list is rejected before the try block, so this exception is thrown without being
        // logged.
        if (contourList is null)
        {
            throw new System.ArgumentNullException(nameof(contourList));
        }

        try
        {
            // The area calculation runs first and the range check follows on the same list.
            // IsExcludeHole is read through its property, which returns the same field.
            contourList.CalculateArea(this.IsExcludeHole);
            contourList.CheckArea(this._MinArea, this._MaxArea, this._IsOutRange);
        }
        catch(System.Exception e)
        {
            // A failure from either call is logged under this class and method name. The bare
            // throw then rethrows the original exception with its stack trace.
            VI.Core.Logging.LogManager.Logger.Error($"{nameof(AreaShapeExtraction)}.{nameof(Process)}", e, false);
            throw;
        }
    }
    #endregion
}
