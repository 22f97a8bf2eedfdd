/*
 * A serializable score map step that calls WaterShedCorrect on the score map. It uses the given
 * image and its stored upper and lower thresholds. Unlike the Sobel step, it requires the image.
 */
using System;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing
{
    #region クラス
    [Serializable]
    [DataContract]
    public class WaterShedScoreMapProcessing : IScoreMapProcessing
    {
        #region プロパティ
        private double _UpperThreshold;
        private double _LowerThreshold;

        /// <summary>
        /// 上側閾値
        /// </summary>
        [DataMember(Name = "upperThreshold")]
        public double UpperThreshold
        {
            get
            {
                return this._UpperThreshold;
            }
            set
            {
                this._UpperThreshold = value;
            }
        }

        /// <summary>
        /// 下側閾値
        /// </summary>
        [DataMember(Name = "lowerThreshold")]
        public double LowerThreshold
        {
            get
            {
                return this._LowerThreshold;
            }
            set
            {
                this._LowerThreshold = value;
            }
        }
        #endregion
        

        #region コンストラクタ
        /// <summary>
        /// Both thresholds are stored as given, with no check that the upper one is at least the
        /// lower one.
        /// </summary>
        public WaterShedScoreMapProcessing(double upperThreshold, double lowerThreshold)
        {
            this._UpperThreshold = upperThreshold;
            this._LowerThreshold = lowerThreshold;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// Both arguments are required, because the correction reads the image alongside the score
        /// map.
        /// </summary>
        public void Process(IImage scoreMap, IImage image)
        {
            #region 引数チェック
            if(scoreMap == null)
            {
                throw new ArgumentNullException();
            }

            if(image == null)
            {
                throw new ArgumentNullException();
            }
            #endregion

            #region 処理
            try
            {
                // The correction is applied through scoreMap itself. Exceptions are logged and
                // rethrown with their stack trace.
                scoreMap.WaterShedCorrect(image, this.UpperThreshold, this.LowerThreshold);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("エラー発生", ex);
                throw;
            }
            #endregion
        }
        #endregion
        
    }
    #endregion
}
