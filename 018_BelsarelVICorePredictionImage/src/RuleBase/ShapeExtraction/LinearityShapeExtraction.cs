/*
 * Filters a ContourList by linearity. Process passes AllowableDistance into the list's linearity
 * calculation, then checks the result against the MinRate to MaxRate range with IsOutRange. Four
 * settings are serialized: allowableDistance, minRate, maxRate and isOutRange. A hook that runs
 * before deserialization gives both rates a default of 1, so data that omits them yields the range
 * 1 to 1 rather than 0 to 0.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
#region USING

#endregion

/// <summary>
/// 線形度形状抽出クラス
/// </summary>
[Serializable , DataContract]
public class LinearityShapeExtraction : IShapeExtraction
{
    #region PROPERTIES
    /// <summary>
    /// 閾値を取得または設定
    /// </summary>
    [DataMember(Name="allowableDistance")]
    public double AllowableDistance
    {
        get 
        {
            return this._AllowableDistance;
        }

        set
        {
            this._AllowableDistance = value;
        }
    }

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
    /// 閾値
    /// </summary>
    double _AllowableDistance;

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
    /// <param name="allowableDistance">閾値</param>
    /// <param name="minRate">最小閾値</param>
    /// <param name="maxRate">最大閾値</param>
    /// <param name="isOutRange">範囲外かどうか</param>
    public LinearityShapeExtraction(double allowableDistance, bool isOutRange, double minRate, double maxRate)
    {
        // The constructor takes allowableDistance, then isOutRange, then minRate and maxRate. This
        // differs from the order of the param tags above, so callers must pass the flag second.
        this._AllowableDistance = allowableDistance;
        this._MinRate           = minRate;
        this._MaxRate           = maxRate;
        this._IsOutRange        = isOutRange;
    }
    #endregion

    #region METHODS
    /// <summary>
    /// 形状抽出処理
    /// </summary>
    /// <param name="contourList">輪郭リスト</param>
    public void Process(ContourList contourList)
    {
        // A null list throws here, before the logged try block.
        if (contourList is null)
        {
            throw new System.ArgumentNullException(nameof(contourList));
        }

        try
        {
            // AllowableDistance is the only setting the calculation receives. The rates matter
            // only in the check that runs next on the same list.
            contourList.CalculateLinearity(this._AllowableDistance);
            // MinRate and MaxRate are read through their properties, which return the same fields
            // the deserialization hook presets.
            contourList.CheckLinearity(this.MinRate, this.MaxRate, this._IsOutRange);
        }
        catch(System.Exception e)
        {
            // The exception is logged under this class and method name, then rethrown with its
            // stack trace intact.
            VI.Core.Logging.LogManager.Logger.Error($"{nameof(LinearityShapeExtraction)}.{nameof(Process)}", e, false);
            throw;
        }
    }

    /// <summary>
    /// The data contract serializer calls this hook before reading any members, and it does not run
    /// the constructor. Both rates therefore start at 1 and are replaced only when the data
    /// contains minRate or maxRate. For example, data holding only allowableDistance 2.5 and
    /// isOutRange true deserializes with MinRate 1 and MaxRate 1. AllowableDistance is not given a
    /// default here, so it stays 0 when absent.
    /// </summary>
    [System.Runtime.Serialization.OnDeserializing]
    void Initialize(System.Runtime.Serialization.StreamingContext context)
    {
        this._MinRate = 1d;
        this._MaxRate = 1d;
    }
    #endregion
}
