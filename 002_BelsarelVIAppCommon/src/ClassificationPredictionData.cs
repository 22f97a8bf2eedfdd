/*
 * Classification prediction result that holds a list of per-region results; HasROI is true only
 * when that list is non-empty. GetNearestBestClassName goes through
 * GetNearestClassificationRegionPredictionData. That method collects every region's ROI and lets
 * the queried box pick one via GetContainsCenterPointBoundingBox. It then returns the first region
 * whose ROI Equal-matches the picked box. Any miss along the way yields null.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 分類モデル種別の推論データクラスです。
    /// </summary>
    public class ClassificationPredictionData : PredictionData
    {
        #region プロパティ

        /// <summary>
        /// 推論データに含まれる領域を取得または設定します。
        /// </summary>
        public IList<ClassificationRegionPredictionData> Regions { get; private set; } = new List<ClassificationRegionPredictionData>();

        /// <summary>
        /// ROIを保持するか否かを取得します。
        /// </summary>
        public bool HasROI
            => Regions == null || !Regions.Any() ? false : true;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 分類モデル種別の推論データクラスを初期化します。
        /// </summary>
        public ClassificationPredictionData()
            : base()
        {
            // The list constructor chains here, so both constructors set the same PredictionType.
            PredictionType = TaskType.Classification;
        }

        /// <summary>
        /// 分類モデル種別の推論データクラスを初期化します。
        /// </summary>
        /// <param name="regions">確信度の基準に満たした領域情報のリスト。</param>
        /// <exception cref="ArgumentNullException"><paramref name="regions"/>がnullです。</exception>
        public ClassificationPredictionData(IList<ClassificationRegionPredictionData> regions)
            : this()
        {
            // The caller's list object itself replaces the default empty list, so later changes to
            // it are seen through Regions.
            Regions = regions ?? throw new ArgumentNullException(nameof(regions));
        }
        #endregion

        #region メソッド

        /// <summary>
        /// 境界ボックスが持つ確信度の高い分類結果を取得します。<see cref="Regions"/>が未初期化の場合は<see langword="null"/>です。
        /// </summary>
        /// <param name="boundingBox">境界ボックス。</param>
        /// <returns>最も確信度の高い分類結果。<see cref="Regions"/>が未初期化の場合は<see langword="null"/>です。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="boundingBox"/>がnullです。</exception>
        public string? GetNearestBestClassName(IBoundingBox boundingBox)
        {
            // A null box throws ArgumentNullException from the called method.
            var result = GetNearestClassificationRegionPredictionData(boundingBox);
            // The result is null when no region was matched.
            return result?.BestClassName;
        }

        /// <summary>
        /// 境界ボックスが持つ確信度の高い分類結果を取得します。<see cref="Regions"/>が未初期化の場合は<see langword="null"/>です。
        /// </summary>
        /// <param name="boundingBox">境界ボックス。</param>
        /// <returns>最も確信度の高い分類結果。<see cref="Regions"/>が未初期化の場合は<see langword="null"/>です。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="boundingBox"/>がnullです。</exception>
        public ClassificationRegionPredictionData? GetNearestClassificationRegionPredictionData(IBoundingBox boundingBox)
        {
            if(boundingBox is null)
            {
                throw new ArgumentNullException(nameof(boundingBox));
            }

            // With an empty region list the result is null without searching.
            if(Regions is not null && Regions.Any())
            {
                // The ROIs keep the order of Regions, and two regions may contribute equal boxes.
                var regionBoxes = Regions.Select(x => x.ROI).ToList();
                var containsCenterPointBoundingBox = boundingBox.GetContainsCenterPointBoundingBox(regionBoxes);
                if(containsCenterPointBoundingBox is not null)
                {
                    // The picked box is mapped back to its region through the local function
                    // below.
                    return getClassificationRegionPredictionData(containsCenterPointBoundingBox);
                }
            }
            return null;

            ClassificationRegionPredictionData? getClassificationRegionPredictionData(IBoundingBox roi)
            {
                if(Regions is not null)
                {
                    // Matching uses Equal, so when two regions have equal ROIs the earlier one in
                    // Regions is returned.
                    var result = Regions.FirstOrDefault(x => x.ROI.Equal(roi));
                    if(result is not null)
                    {
                        return result;
                    }
                }
                return null;
            }
        }
        #endregion
    }
}
