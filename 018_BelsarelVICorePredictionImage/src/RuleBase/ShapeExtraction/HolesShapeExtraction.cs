/*
 * Filters a ContourList by hole count. Unlike the other extractions, Process has no calculate
 * step. It calls only the list's hole check, with MinCount, MaxCount and IsOutRange. The settings
 * are serialized as minCount, maxCount and isOutRange. Data contract deserialization leaves absent
 * members at 0 or false because the constructor is not run.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
#region USING

#endregion

/// <summary>
/// 穴形状抽出クラス
/// </summary>
[Serializable , DataContract]
public class HolesShapeExtraction : IShapeExtraction
{
    #region PROPERTIES
    /// <summary>
    /// 穴の最小閾値を取得または設定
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
    /// 穴の最大閾値を取得または設定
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
    /// 穴の最小閾値
    /// </summary>
    int _MinCount;

    /// <summary>
    /// 穴の最大閾値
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
    public HolesShapeExtraction(int minCount, int maxCount, bool isOutRange)
    {
        // The three values are stored without checking that minCount is at most maxCount.
        this._MinCount   = minCount;
        this._MaxCount   = maxCount;
        this._IsOutRange = isOutRange;
    }
    #endregion

    #region METHODS
    /// <summary>
    /// 穴形状抽出処理
    /// </summary>
    /// <param name="contourList">輪郭リスト</param>
    public void Process(ContourList contourList)
    {
        // A null list throws here, outside the try, so this case is not logged.
        if (contourList is null)
        {
            throw new ArgumentNullException(nameof(contourList));
        }

        try
        {
            // This is the only call Process makes, so any hole data the check uses must already be
            // available on the list.
            contourList.CheckHoles(this._MinCount, this._MaxCount, this._IsOutRange);
        }
        catch (System.Exception e)
        {
            // The failure is logged under this class and method name, then rethrown with its
            // original stack trace.
            VI.Core.Logging.LogManager.Logger.Error($"{nameof(HolesShapeExtraction)}.{nameof(Process)}", e, false);
            throw;
        }
    }
    #endregion
}
