/*
 * Holds the list of input and output points for a tone-curve step. The default constructor starts
 * with two points, (0, 0) and (255, 255). The copy constructor builds a new list from the points
 * of a core ToneCurveImageProcessing object. Only reassigning Points raises
 * UpdateRuleBaseParameterEventArgs, so adding, removing or replacing items in the list in place
 * changes the data without any event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    /// <summary>
    /// トーンカーブによる画像処理用パラメータです。
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class ToneCurveImageProcessingParameter : ImageProcessingParameter
    {
        #region 変数
        /// <summary>
        /// The order, duplicates and value range of the points are not checked here.
        /// </summary>
        private IList<ToneCurveIOPoint> _Points;
        #endregion

        #region プロパティ
        /// <summary>
        /// 入出力点のリスト。
        /// </summary>
        [DataMember(Name = "points")]
        public IList<ToneCurveIOPoint> Points
        {
            get { return this._Points; }
            set
            {
                // Stores the caller's list itself, so later changes the caller makes to that list
                // show up here without an event. Null is accepted.
                this._Points = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 前の画像までの順序番号を指定して、トーンカーブによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        public ToneCurveImageProcessingParameter(int number)
        : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.ToneCurve, number)
        {
            // The default curve has two points, each with equal values, one at 0 and one at 255.
            this._Points = new List<ToneCurveIOPoint>
            {
                new ToneCurveIOPoint(0, 0),
                new ToneCurveIOPoint(255, 255)
            };
        }

        /// <summary>
        /// 前の画像までの順序番号、トーンカーブによる画像処理を指定して、トーンカーブによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        /// <param name="toneCurveImageProcessing">トーンカーブによる画像処理</param>
        /// <exception cref="ArgumentNullException"><paramref name="toneCurveImageProcessing"/>が、Null参照です。</exception>
        public ToneCurveImageProcessingParameter(int number, Core.Prediction.Image.RuleBase.ImageProcessing.ToneCurveImageProcessing toneCurveImageProcessing)
        : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.ToneCurve, number)
        {
            if (toneCurveImageProcessing == null)  throw new ArgumentNullException("toneCurveImageProcessing");

            // ToList makes a new list, so adding to or removing from this list does not change the
            // source's list. If the source's Points is null, ToList throws ArgumentNullException.
            this._Points = toneCurveImageProcessing.Points.ToList();
        }                
        #endregion
    }
}
