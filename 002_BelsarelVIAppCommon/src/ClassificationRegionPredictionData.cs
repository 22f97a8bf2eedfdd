/*
 * A mutable record of one classified region: its ROI box, the top class name and score, and a
 * read-only map of scores by class name. Nothing here keeps BestClassName and BestScore consistent
 * with ClassScores. Whoever fills the object has to set all four, since the fields start
 * unassigned.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 分類結果の領域データクラスです。
    /// </summary>
    public class ClassificationRegionPredictionData
    {
        #region フィールド

        /// <summary>
        /// <see cref="ROI"/>を保持するフィールドです。
        /// </summary>
        private IBoundingBox _ROI;

        /// <summary>
        /// <see cref="BestClassName"/>を保持するフィールドです。
        /// </summary>
        private string _BestClassName;

        /// <summary>
        /// <see cref="BestScore"/>を保持するフィールドです。
        /// </summary>
        private double _BestScore;

        /// <summary>
        /// <see cref="ClassScores"/>を保持するフィールドです。
        /// </summary>
        private IReadOnlyDictionary<string, double> _ClassScores;

        #endregion

        #region プロパティ

        /// <summary>
        /// 領域を取得または設定します。
        /// </summary>
        public IBoundingBox ROI
        {
            get
            {
                return _ROI;
            }
            set
            {
                // ClassificationPredictionData matches regions by comparing this box with Equal,
                // so replacing the ROI changes which lookups find this region.
                _ROI = value;
            }
        }

        /// <summary>
        /// 最もスコアが高い分類を取得または設定します。
        /// </summary>
        public string BestClassName
        {
            get
            {
                return _BestClassName;
            }
            set
            {
                // GetNearestBestClassName in ClassificationPredictionData returns this value
                // directly.
                _BestClassName = value;
            }
        }

        /// <summary>
        /// 最高分類スコアを取得または設定します。
        /// </summary>
        public double BestScore
        {
            get
            {
                return _BestScore;
            }
            set
            {
                _BestScore = value;
            }
        }

        /// <summary>
        /// 分類毎のスコアを取得または設定します。
        /// </summary>
        public IReadOnlyDictionary<string, double> ClassScores
        {
            get
            {
                return _ClassScores;
            }
            set
            {
                // The caller's dictionary reference is stored as given.
                _ClassScores = value;
            }
        }

        #endregion
    }
}
