/*
 * Scores an image against a named class using red, green and blue histogram ranges held in a
 * shared ClassifierHistogram. The RGB histogram is built only when the container lacks one, from
 * the image itself if it has three channels, or else from a three-channel clone. The channels are
 * then checked in red, green, blue order. A score averaged over all three is added only when every
 * check passes.
 */
using System;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;
using System.Drawing;
using Belsarel.VI.Core.Logging;


namespace Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification
{
    #region クラス
    /// <summary>
    /// Part of the LuminanceClassificationData set of known types, so it can be restored through
    /// that class's interface-typed property.
    /// </summary>
    [Serializable]
    [DataContract]
    /// <summary>
    /// RGBバージョンの輝度分類アルゴリズム
    /// </summary>
    public class RGBLuminanceClassification : ILuminanceClassification
    {
        #region 変数
        private string _ClassName;
        #endregion

        #region プロパティ
        private HistogramRange _RedHistogramRange;
        private HistogramRange _GreenHistogramRange;
        private HistogramRange _BlueHistogramRange;

        /// <summary>
        /// クラス名
        /// </summary>
        [DataMember(Name = "className")]
        public string ClassName
        {
            get
            {
                return this._ClassName;
            }
            set
            {
                this._ClassName = value;
            }
        }

        /// <summary>
        /// 赤色ヒストグラムの範囲
        /// </summary>
        [DataMember(Name = "redHistogramRange")]
        public HistogramRange RedHistogramRange
        {
            get
            {
                return this._RedHistogramRange;
            }
            set
            {
                this._RedHistogramRange = value;
            }
        }

        /// <summary>
        /// 緑色ヒストグラムの範囲
        /// </summary>
        [DataMember(Name = "greenHistogramRange")]
        public HistogramRange GreenHistogramRange
        {
            get
            {
                return this._GreenHistogramRange;
            }
            set
            {
                this._GreenHistogramRange = value;
            }
        }

        /// <summary>
        /// 青色ヒストグラムの範囲
        /// </summary>
        [DataMember(Name = "blueHistogramRange")]
        public HistogramRange BlueHistogramRange
        {
            get
            {
                return this._BlueHistogramRange;
            }
            set
            {
                this._BlueHistogramRange = value;
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// The class name goes straight to its field. The three ranges are assigned through their
        /// properties.
        /// </summary>
        public RGBLuminanceClassification(HistogramRange redHistogramRange, HistogramRange greenHistogramRange, HistogramRange blueHistogramRange, string className)
        {
            this._ClassName = className;
            this.RedHistogramRange = redHistogramRange;
            this.GreenHistogramRange = greenHistogramRange;
            this.BlueHistogramRange = blueHistogramRange;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// RGB画像を処理
        /// </summary>
        public void Process(IImage image, ClassifierHistogram classifierHistogram, IImage maskImage = null)
        {

            #region 引数チェック
            // The image and histogram container are required. The mask may be null.
            if (image == null)
            {
                throw new ArgumentNullException();
            }

            if (classifierHistogram == null)
            {
                throw new ArgumentNullException();
            }
            #endregion

            #region 処理
            try
            {
                //ヒストグラム新規作成
                if (!classifierHistogram.IsContains(HistogramType.RGB))
                {
                    // A three-channel image is used directly. Otherwise a clone is used: anything
                    // other than one channel is grayscaled first, then the clone is expanded to
                    // three channels. Example: a four-channel image is grayscaled and then
                    // converted, while a one-channel image is converted straight away. The
                    // conversion calls act on the clone, not on image.
                    if (image.ChannelNum == 3)
                    {
                        classifierHistogram.AddHistogram(HistogramType.RGB, new RGBHistogram(image, maskImage));
                    }
                    else
                    {
                        //3チャンネルの画像でない場合には3チャンネル化する
                        using (var clone = image.Clone())
                        {
                            if (clone.ChannelNum != 1)
                            {
                                clone.GrayscaledImage();
                            }
                            clone.ConvertChannel(3);
                            // The clone is disposed as soon as this constructor returns, so
                            // RGBHistogram must not need it afterward. An RGB histogram already in
                            // the container is reused.
                            classifierHistogram.AddHistogram(HistogramType.RGB, new RGBHistogram(clone, maskImage));
                        }
                    }
                }

                //スコア計算
                if (this.ClassName != null)
                {
                    var histogram = classifierHistogram.Histograms[HistogramType.RGB];
                    var redHistogram = histogram.HistogramDictionary[HistogramColorType.Red];
                    var greenHistogram = histogram.HistogramDictionary[HistogramColorType.Green];
                    var blueHistogram = histogram.HistogramDictionary[HistogramColorType.Blue];

                    // The first range that fails ends the call with no score added. The remaining
                    // channels are then not scored.
                    var redScore = this._RedHistogramRange.CalcScore(redHistogram);
                    if (!this._RedHistogramRange.CheckScore(redScore)) return;

                    var greenScore = this._GreenHistogramRange.CalcScore(greenHistogram);
                    if (!this._GreenHistogramRange.CheckScore(greenScore)) return;

                    var blueScore = this._BlueHistogramRange.CalcScore(blueHistogram);
                    if (!this._BlueHistogramRange.CheckScore(blueScore)) return;

                    //全体スコア
                    var score = (redScore + greenScore + blueScore) / 3;

                    classifierHistogram.AddClassScore(this.ClassName, score);
                }
               
            }
            catch (Exception ex)
            {
                // Logs the failure and rethrows with the original stack trace.
                LogManager.Logger.Error("エラー発生", ex);
                throw;
            }
            #endregion
        }
        #endregion
    }

    #endregion
}
