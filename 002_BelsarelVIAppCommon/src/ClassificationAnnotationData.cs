/*
 * Classification annotation that maps bounding boxes to class data. It is trainable only when at
 * least one entry has non-null class data. There are two lookups. GetNearestClassData gives the
 * stored keys to the queried box's GetContainsCenterPointBoundingBox and returns the data of the
 * key it picks. GetClassData scans the keys for one that Equal reports as matching. Both return
 * null when nothing matches.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 分類モデル種別のアノテーションデータクラスです。
    /// </summary>
    public class ClassificationAnnotationData : AnnotationData
    {
        #region フィールド

        /// <summary>
        /// <see cref="Classes"/>を保持するフィールドです。
        /// </summary>
        private Dictionary<IBoundingBox, ClassData> _Classes = new Dictionary<IBoundingBox, ClassData>();

        #endregion

        #region プロパティ

        /// <inheritdoc/>
        public override bool IsTrainable
            => Classes?.Any() != true ? false
                : Classes.Any(i => i.Value is not null) ? true
                    : false;

        /// <summary>
        /// クラス情報を取得または設定します。
        /// </summary>
        public Dictionary<IBoundingBox, ClassData> Classes
        {
            get
            {
                return _Classes;
            }
            private set
            {
                _Classes = value;
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 分類モデル種別のアノテーションデータクラスを初期化します。
        /// </summary>
        public ClassificationAnnotationData()
            : base()
        {
            // The type tag is set here, so the base class identifies the annotation as
            // Classification.
            AnnotationType = TaskType.Classification;
        }
        #endregion

        #region メソッド

        /// <summary>
        /// <paramref name="boundingBox"/>で指定した境界ボックスといずれかの境界ボックスの中心点が交差し、この上に描画されている情報を取得します。
        /// 存在しない場合は<see langword="null"/>です。
        /// </summary>
        /// <param name="boundingBox">ポイントの境界ボックス。</param>
        /// <returns><see cref="ClassData"/>。存在しない場合は<see langword="null"/>です。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="boundingBox"/>がnullです。</exception>
        public ClassData? GetNearestClassData(IBoundingBox boundingBox)
        {
            if(boundingBox == null)
            {
                throw new ArgumentNullException(nameof(boundingBox));
            }

            // An empty dictionary returns null without calling the box search.
            if(Classes != null && Classes.Any()) 
            {
                // The keys are copied into a list in the dictionary's enumeration order.
                var nearestCenterPointBoundingBox = boundingBox.GetContainsCenterPointBoundingBox(Classes.Keys.ToList());
                if(nearestCenterPointBoundingBox is not null)
                {
                    // The indexer uses the dictionary's own key equality, so the box that was
                    // picked has to be one of the keys passed in.
                    return Classes[nearestCenterPointBoundingBox];
                }
            }
            return null;
        }

        /// <summary>
        /// <paramref name="boundingBox"/>で指定した境界ボックスと同様の境界ボックスかつ、その別の境界ボックスに対応する<see cref="ClassData"/>を取得します。
        /// </summary>
        /// <param name="boundingBox">境界ボックス。</param>
        /// <returns>一致する境界ボックスが存在しない場合はnull。</returns>
        public ClassData? GetClassData(IBoundingBox boundingBox)
        {
            // This is a linear scan using Equal rather than dictionary key equality, so a
            // different instance describing the same box still matches. The first match in
            // enumeration order wins.
            foreach (var (targetBox, data) in Classes)
            {
                if (targetBox.Equal(boundingBox))
                {
                    return data;
                }
            }
            return null;
        }
        #endregion
    }
}
