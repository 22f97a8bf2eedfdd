/*
 * Carries the result of one alignment run: the image it ran on, the region used and the matched
 * point coordinates, with its rule-base type fixed to Alignment. The constructor takes all three
 * values. Clone builds a new instance whose box and point list are its own, while the image
 * reference is shared with the original.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment
{
    /// <summary>
    /// 検査法の出力データクラス (アライメント用)
    /// </summary>
    public class AlignmentOutputData : IRuleBaseOutputData
    {
        #region プロパティ

        /// <summary>
        /// 検査法種別
        /// </summary>
        public RuleBaseType RuleBaseType
        {
            // There is no setter, and the constructor is the only place that assigns the backing
            // field, so every instance reports Alignment.
            get => _RuleBaseType;
        }
        private RuleBaseType _RuleBaseType;

        /// <summary>
        /// 入力画像
        /// </summary>
        public Data.IImage InputImage
        { 
            get => _InputImage;
            set => _InputImage = value;
        }
        private Data.IImage _InputImage;

        /// <summary>
        /// 使用領域
        /// </summary>
        public Data.IBoundingBox BoundingBox
        {
            get => _BoundingBox;
            set => _BoundingBox = value;
        }
        private Data.IBoundingBox _BoundingBox;

        /// <summary>
        /// アライメント結果 : マッチング点座標群
        /// </summary>
        public IReadOnlyCollection<Core.Data.PointD> MatchPoints
        {
            get;
            private set;
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="inputImage"></param>
        /// <param name="boundingBox"></param>
        public AlignmentOutputData(Data.IImage inputImage, Data.IBoundingBox boundingBox, IReadOnlyCollection<Core.Data.PointD> matchPoints)
        {
            _RuleBaseType = RuleBaseType.Alignment;

            _InputImage = inputImage;
            _BoundingBox = boundingBox;
            MatchPoints = matchPoints;
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// コピーを作成
        /// </summary>
        /// <returns></returns>
        public Data.IImageProcessingOutput Clone()
        {
            // The image is passed on by reference, not copied, and the box is cloned only when
            // present. MatchPoints must not be null here, because ToList throws on a null source.
            return new AlignmentOutputData(
                InputImage,
                BoundingBox?.Clone(),
                MatchPoints.ToList());
        }

        #endregion

        #region 非公開メソッド

        /// <summary>
        /// Dispose only records that it ran and releases nothing, so it does not dispose InputImage
        /// or BoundingBox; those remain for whoever supplied them to release.
        /// </summary>
        private bool _DisposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (_DisposedValue)
            {
                return;
            }

            _DisposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
