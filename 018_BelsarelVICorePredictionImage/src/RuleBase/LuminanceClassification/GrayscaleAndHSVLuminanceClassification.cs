/*
 * Two classifiers that score an image against a named class using histogram ranges: one on a
 * grayscale histogram, one on hue, saturation and value histograms. Each builds its histogram only
 * if the shared ClassifierHistogram lacks that histogram type. Later classifiers of the same kind
 * therefore reuse the first one's histogram, including the mask it was built with. Each then
 * scores its range, and adds the score for its class only when every range check passes.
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
    /// グレースケールバージョンの輝度分類アルゴリズム
    /// </summary>
    [Serializable]
    [DataContract]
    public class GrayscaleLuminanceClassification : ILuminanceClassification
    {
        #region 変数
        private string _ClassName;

        /// <summary>
        /// グレースケールヒストグラムの範囲
        /// </summary>
        private HistogramRange _GrayScaleHistogramRange;
        #endregion

        #region プロパティ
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
        /// グレースケールヒストグラムの範囲
        /// </summary>
        [DataMember(Name = "grayScaleHistogramRange")]
        public HistogramRange GrayScaleHistogramRange
        {
            get
            {
                return this._GrayScaleHistogramRange;
            }
            set
            {
                this._GrayScaleHistogramRange = value;
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// The range comes before the class name here, the reverse of the property order. A null
        /// class name makes Process build the histogram without scoring.
        /// </summary>
        public GrayscaleLuminanceClassification(HistogramRange grayscaleHistogramRange, string className)
        {
            this._ClassName = className;
            this._GrayScaleHistogramRange = grayscaleHistogramRange;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 処理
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
                if (!classifierHistogram.IsContains(HistogramType.Grayscale))
                {
                    // A one-channel image is used directly. Any other channel count goes through a
                    // grayscale copy, which the using block disposes right after the histogram is
                    // constructed. GrayscaleHistogram must therefore not need the image after its
                    // constructor returns.
                    if (image.ChannelNum == 1)
                    {
                        classifierHistogram.AddHistogram(HistogramType.Grayscale, new GrayscaleHistogram(image, maskImage));
                    }
                    else
                    {
                        using (var grayImage = image.CreateGrayscaledImage())
                        {
                            classifierHistogram.AddHistogram(HistogramType.Grayscale, new GrayscaleHistogram(grayImage, maskImage));
                        }
                    }
                }

                //スコア計算
                if (this.ClassName != null)
                {
                    var histogram = classifierHistogram.Histograms[HistogramType.Grayscale].HistogramDictionary[HistogramColorType.Grayscale];
                    var score = this._GrayScaleHistogramRange.CalcScore(histogram);
                    // A score that fails CheckScore is dropped, so the class keeps whatever score
                    // the container already held for it.
                    if (this._GrayScaleHistogramRange.CheckScore(score))
                    {
                        classifierHistogram.AddClassScore(this.ClassName, score);
                    }
                }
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

    
    /// <summary>
    /// HSVバージョンの輝度分類アルゴリズム
    /// </summary>
    [Serializable]
    [DataContract]
    public class HSVLuminanceClassification : ILuminanceClassification
    {
        #region 変数
        private string _ClassName;

        /// <summary>
        /// 色相ヒストグラムの範囲
        /// </summary>
        private HistogramRange _HueHistogramRange;

        /// <summary>
        /// 彩度ヒストグラムの範囲
        /// </summary>
        private HistogramRange _SaturationHistogramRange;

        /// <summary>
        /// 明度ヒストグラムの範囲
        /// </summary>
        private HistogramRange _ValueHistogramRange;
        #endregion

        #region プロパティ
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
        /// 色相ヒストグラムの範囲
        /// </summary>
        [DataMember(Name = "hueHistogramRange")]
        public HistogramRange HueHistogramRange
        {
            get
            {
                return this._HueHistogramRange;
            }
            set
            {
                this._HueHistogramRange = value;
            }
        }

        /// <summary>
        /// 彩度ヒストグラムの範囲
        /// </summary>
        [DataMember(Name = "saturationHistogramRange")]
        public HistogramRange SaturationHistogramRange
        {
            get
            {
                return this._SaturationHistogramRange;
            }
            set
            {
                this._SaturationHistogramRange = value;
            }
        }

        /// <summary>
        /// 明度ヒストグラムの範囲
        /// </summary>
        [DataMember(Name = "valueHistogramRange")]
        public HistogramRange ValueHistogramRange
        {
            get
            {
                return this._ValueHistogramRange;
            }
            set
            {
                this._ValueHistogramRange = value;
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// The three ranges are stored in hue, saturation, value order. Process checks them in that
        /// same order.
        /// </summary>
        public HSVLuminanceClassification(HistogramRange hueHistogramRange, HistogramRange saturationHistogramRange, HistogramRange valueHistogramRange, string className)
        {
            this._ClassName = className;
            this._HueHistogramRange = hueHistogramRange;
            this._SaturationHistogramRange = saturationHistogramRange;
            this._ValueHistogramRange = valueHistogramRange;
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
                if (!classifierHistogram.IsContains(HistogramType.HSV))
                {
                    // An HSV copy is made whatever the channel count, and it is disposed once the
                    // HSV histogram has been constructed from it. An existing HSV histogram in the
                    // container is reused untouched.
                    using (var hsvImage = image.CreateHSVImage())
                    {
                        classifierHistogram.AddHistogram(HistogramType.HSV, new HSVHistogram(hsvImage, maskImage));
                    }
                }

                //スコア計算
                if (this.ClassName != null)
                {
                    var histogram = classifierHistogram.Histograms[HistogramType.HSV];
                    var hueHistogram = histogram.HistogramDictionary[HistogramColorType.Hue];
                    var saturationHistogram = histogram.HistogramDictionary[HistogramColorType.Saturation];
                    var valueHistogram = histogram.HistogramDictionary[HistogramColorType.Value];

                    // The checks short-circuit: the first range that fails returns at once, later
                    // channels are not scored, and no score is added for the class.
                    var hueScore = this._HueHistogramRange.CalcScore(hueHistogram);
                    if (!this._HueHistogramRange.CheckScore(hueScore)) return;

                    var saturationScore = this._SaturationHistogramRange.CalcScore(saturationHistogram);
                    if (!this._SaturationHistogramRange.CheckScore(saturationScore)) return;

                    var valueScore = this._ValueHistogramRange.CalcScore(valueHistogram);
                    if (!this._ValueHistogramRange.CheckScore(valueScore)) return;

                    //全体スコア
                    var score = (hueScore + saturationScore + valueScore) / 3;

                    classifierHistogram.AddClassScore(this.ClassName, score);
                }
            }
            catch (Exception ex)
            {
                // Logs the failure and rethrows the original exception with its stack trace
                // intact.
                LogManager.Logger.Error("エラー発生", ex);
                throw;
            }
            #endregion
        }
        #endregion
    }
    #endregion
}
