/*
 * Filters a ContourList by the long diameter of the fitted ellipse. Unlike most of these classes,
 * it keeps its settings in auto-properties with no separate fields. The properties are serialized
 * as minDiameter, maxDiameter and isOutRange. Process computes ellipse diameters on the list and
 * then checks the long one against the range.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
#region USING

#endregion

/// <summary>
/// 楕円長径形状抽出クラス
/// </summary>
[Serializable , DataContract]
public class EllipseLongDiameterShapeExtraction : IShapeExtraction
{
    #region PROPERTIES
    /// <summary>
    /// 楕円長経の最小閾値
    /// </summary>
    [DataMember(Name="minDiameter")]
    public double MinDiameter{ get; set; }

    /// <summary>
    /// 楕円長経の最大閾値
    /// </summary>
    [DataMember(Name="maxDiameter")]
    public double MaxDiameter{ get; set; }

    /// <summary>
    /// 範囲外かどうかを取得または設定
    /// </summary>
    [DataMember(Name="isOutRange")]
    public bool IsOutRange{ get; set; }
    #endregion

    #region CONSTRUCTOR
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="minDiameter">楕円の最小直径</param>
    /// <param name="maxDiameter">楕円の最大直径</param>
    /// <param name="isOutRange">範囲外かどうか</param>
    public EllipseLongDiameterShapeExtraction(double minDiameter, double maxDiameter, bool isOutRange)
    {
        this.MinDiameter = minDiameter;
        this.MaxDiameter = maxDiameter;
        this.IsOutRange  = isOutRange;
    }
    #endregion

    #region METHODS
    /// <summary>
    /// 楕円長経形状抽出処理
    /// </summary>
    /// <param name="contourList">輪郭リスト</param>
    public void Process(ContourList contourList)
    {
        // A null list throws outside the try block, so it is not logged.
        if (contourList is null)
        {
            throw new System.ArgumentNullException(nameof(contourList));
        }

        try
        {
            // This calculation call is the same one EllipseShortDiameterShapeExtraction makes.
            // Only the check that follows differs between the two classes.
            contourList.CalculateEllipseDiameter();
            contourList.CheckEllipseLongDiameter(this.MinDiameter, this.MaxDiameter, this.IsOutRange);
        }
        catch(System.Exception e)
        {
            // The exception is logged under this class and method name, then rethrown with its
            // original stack trace.
            VI.Core.Logging.LogManager.Logger.Error($"{nameof(EllipseLongDiameterShapeExtraction)}.{nameof(Process)}", e, false);
            throw;
        }
    }
    #endregion
}
