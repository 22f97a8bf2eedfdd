/*
 * Filters a ContourList by convex hull, using two threshold pairs. MinLength and MaxLength are
 * handed to the hull calculation as the bounds on distance between hull nodes. MinCount and
 * MaxCount, together with IsOutRange, are handed to the check that follows. All five settings are
 * serialized as data members. Two of them share names with other classes: minCount and maxCount
 * carry ints, while minLength and maxLength carry doubles. When the data contract serializer reads
 * an instance, the constructor does not run, and missing members stay at 0 or false.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
#region USING

#endregion

/// <summary>
/// 凸閉包形状抽出クラス
/// </summary>
[Serializable , DataContract]
public class ConvexHullShapeExtraction : IShapeExtraction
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

    /// <summary>
    /// 凸閉包の節点間距離の最小閾値を取得または設定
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
    /// 凸閉包の節点間距離の最大閾値を取得または設定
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

    /// <summary>
    /// 凸閉包の最小閾値
    /// </summary>
    double _MinLength;

    /// <summary>
    /// 凸閉包の最大閾値
    /// </summary>
    double _MaxLength;
    #endregion

    #region CONSTRUCTOR
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="minCount">最小閾値</param>
    /// <param name="maxCount">最大閾値</param>
    /// <param name="isOutRange">範囲外かどうか</param>
    /// <param name="minLength">凸閉包の節点間距離の最小閾値</param>
    /// <param name="maxLength">凸閉包の節点間距離の最大閾値</param>
    public ConvexHullShapeExtraction(int minCount, int maxCount, bool isOutRange, double minLength, double maxLength)
    {
        // The parameter order is count range, then isOutRange, then the length range. Swapping the
        // int and double pairs at a call site would still compile only if the types happened to
        // convert, so callers should follow this order.
        this._MinCount   = minCount;
        this._MaxCount   = maxCount;
        this._IsOutRange = isOutRange;
        this._MinLength  = minLength;
        this._MaxLength  = maxLength;
    }
    #endregion

    #region METHODS
    /// <summary>
    /// 形状抽出処理
    /// </summary>
    /// <param name="contourList">輪郭リスト</param>
    public void Process(ContourList contourList)
    {
        // A null list throws before the try block and is therefore not logged.
        if (contourList is null)
        {
            throw new System.ArgumentNullException(nameof(contourList));
        }

        try
        {
            // The length bounds go to the calculation and not to the check. Changing MinLength or
            // MaxLength alters what CalculateConvexHull produces, while the count range affects
            // only CheckConvexHull, which runs next on the same list.
            contourList.CalculateConvexHull(this._MinLength , this._MaxLength);
            contourList.CheckConvexHull(this._MinCount, this._MaxCount, this._IsOutRange);
        }
        catch(System.Exception e)
        {
            // Any failure is logged under this class and method name, then rethrown without
            // wrapping.
            VI.Core.Logging.LogManager.Logger.Error($"{nameof(ConvexHullShapeExtraction)}.{nameof(Process)}", e, false);
            throw;
        }
    }
    #endregion
}
