/*
 * Runs an ordered list of luminance classifiers against one image and collects per-class scores in
 * a ClassifierHistogram. CreateInputData gives each input a new, empty container. Process first
 * seeds every named class at 0 and drops the unknown class, then lets each enabled entry in range
 * add its score. If the scores sum to no more than zero, the unknown class gets 100. All
 * classifiers share the container, so a histogram built by one is reused by the next of the same
 * kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification
{
    #region クラス
    /// <summary>
    /// The KnownType attributes let the data contract serializer rebuild the concrete classifier
    /// behind the interface-typed LuminanceClassification property. The attributes list three
    /// types.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(GrayscaleLuminanceClassification))]
    [KnownType(typeof(RGBLuminanceClassification))]
    [KnownType(typeof(HSVLuminanceClassification))]
    public class LuminanceClassificationData : RuleBaseData
    {
        #region プロパティ
        LuminanceClassificationMethod _LuminanceClassificationMethod;
        ILuminanceClassification _LuminanceClassification;

        /// <summary>
        /// 輝度分類アルゴリズムの種類
        /// </summary>
        [DataMember(Name = "luminanceClassificationMethod")]
        public LuminanceClassificationMethod LuminanceClassificationMethod
        {
            get
            {
                return this._LuminanceClassificationMethod;
            }
            set
            {
                this._LuminanceClassificationMethod = value;
            }
        }

        /// <summary>
        /// 輝度分類アルゴリズム
        /// </summary>
        [DataMember(Name = "luminanceClassification")]
        public ILuminanceClassification LuminanceClassification
        {
            get
            {
                return this._LuminanceClassification;
            }
            set
            {
                this._LuminanceClassification = value;
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// The rule base type is fixed to LuminanceClassification. The number is what Process
        /// compares with its start and end range.
        /// </summary>
        public LuminanceClassificationData(LuminanceClassificationMethod luminanceClassificationMethod , ILuminanceClassification luminanceClassification, int number)
            :base(RuleBaseType.LuminanceClassification, number)
        {
            this.LuminanceClassificationMethod = luminanceClassificationMethod;
            this.LuminanceClassification = luminanceClassification;
        }
        #endregion
    }

    /// <summary>
    /// 輝度分類アルゴリズムデータのリスト
    /// </summary>
    [Serializable]
    [DataContract]
    public class LuminanceClassificationDataList : RuleBaseDataList
    {
        #region 変数
        /// <summary>
        /// Holds the class name that receives 100 when no classifier adds a positive score.
        /// </summary>
        private string _UnknownClassName;

        /// <summary>
        /// 合致するクラスが存在しない場合にはこちらのクラスで結果を出力する
        /// </summary>
        [DataMember(Name = "unknownClassName")]
        public string UnknownClassName
        {
            get
            {
                return this._UnknownClassName;
            }

            // The setter is private, so outside deserialization the name is set only by the
            // constructor.
            private set
            {
                this._UnknownClassName = value;
            }
        }

        #endregion

        #region コンストラクタ
        public LuminanceClassificationDataList(string unknownClassName)
        {
            this._UnknownClassName = unknownClassName;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// 輝度分類データを用いて画像を処理する
        /// </summary>
        public override IRuleBaseOutputData Process(IRuleBaseInputData ruleBaseInputData, int startNumber = int.MinValue, int endNumber = int.MaxValue)
        {
            // Input of any other type yields null rather than an exception.
            if (!(ruleBaseInputData is LuminanceClassificationInputData))
            {
                return null;
            }

            var image = ((LuminanceClassificationInputData)ruleBaseInputData).Image;
            var maskImage = ((LuminanceClassificationInputData)ruleBaseInputData).MaskImage;
            var classifierHistogram = ((LuminanceClassificationInputData)ruleBaseInputData).ClassifierHistogram;

            try
            {
                // Seeding has to happen before the loop. It removes any unknown class score left
                // in the container, so that score cannot make the later sum test pass. It also
                // registers every named class at 0.
                this.InitializeClassifierHistogram(classifierHistogram);

                // CurrentIndex is raised before any checks, so it tracks the list position of each
                // entry, skipped ones included. It is left at the failing entry's position if a
                // classifier throws.
                this.CurrentIndex = -1;

                //分類処理
                foreach (var ruleBaseData in this.RuleBaseDatas)
                {
                    this.CurrentIndex++;

                    if (ruleBaseData is LuminanceClassificationData)
                    {
                        var luminanceClassificationData = (LuminanceClassificationData)ruleBaseData;
                       
                        //未使用アルゴリズムの場合はスルー
                        if (luminanceClassificationData.Number < startNumber || luminanceClassificationData.Number > endNumber || luminanceClassificationData.LuminanceClassificationMethod == LuminanceClassificationMethod.NonUsed) continue;

                        // Every classifier gets the same container, so histograms and scores build
                        // up across the list in order.
                        luminanceClassificationData.LuminanceClassification.Process(image, classifierHistogram, maskImage);
                    }
                }
                
                //全アルゴリズムが分類されなかった場合に判定用のクラスのスコアの値を100%にする
                if (!this.IsClassified(classifierHistogram))
                {
                    classifierHistogram.AddClassScore(this._UnknownClassName, 100);
                }

                return new LuminanceClassificationOutputData(image, classifierHistogram);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("エラー発生", ex);
                throw;
            }
        }

        /// <summary>
        /// 輝度分類データ用の入力データを生成する
        /// </summary>
        public override IRuleBaseInputData CreateInputData(Core.Prediction.Image.Preprocessing.ProcessingImageBuffer processingImageBuffer)
        {
            // A null buffer is rejected.
            if (processingImageBuffer == null)
            {
                throw new ArgumentNullException();
            }

            var image = processingImageBuffer.Image;
            // A new container per input keeps histograms and scores from one image out of the
            // next.
            var classifierHistogram = new ClassifierHistogram();
            // The mask is passed only when the buffer reports IsMasked, otherwise null.
            var maskImage = processingImageBuffer.IsMasked ? processingImageBuffer.MaskImage : null;

            return new LuminanceClassificationInputData(image, classifierHistogram, maskImage);
        }


        /// <summary>
        /// 輝度分類データのクラススコアを初期化する
        /// </summary>
        private void InitializeClassifierHistogram(Core.Data.ClassifierHistogram classifierHistogram)
        {
            // Removing the unknown class first means a container that passes through Process again
            // starts without the fallback result of the previous run.
            if (classifierHistogram.ClassNameScoreDictionary.ContainsKey(this._UnknownClassName))
            {
                classifierHistogram.ClassNameScoreDictionary.Remove(this._UnknownClassName);
            }

            foreach (var ruleBaseData in this.RuleBaseDatas)
            {
                if (ruleBaseData is LuminanceClassificationData)
                {
                    var luminanceClassificationData = (LuminanceClassificationData)ruleBaseData;
                    // Entries with no classifier or a null class name are not seeded. Seeding
                    // ignores NonUsed and the number range, so every named class appears in the
                    // result, if only with 0.
                    if (luminanceClassificationData.LuminanceClassification != null && luminanceClassificationData.LuminanceClassification.ClassName != null)
                    {
                        classifierHistogram.AddClassScore(luminanceClassificationData.LuminanceClassification.ClassName, 0);
                    }
                }
            }
        }

        /// <summary>
        /// 輝度分類データに当てはまったか
        /// </summary>
        private bool IsClassified(ClassifierHistogram classifierHistogram)
        {
            // The result counts as classified only when the sum of all scores is above zero.
            var sum = classifierHistogram.ClassNameScoreDictionary.Values.Sum();
            return sum > 0;
        }
        #endregion
    }
    #endregion

    #region 入力データ
    /// <summary>
    /// 輝度分類データ用入力データのクラス
    /// </summary>
    public class LuminanceClassificationInputData : Core.Prediction.Image.RuleBase.IRuleBaseInputData
    {
        #region プロパティ
        private RuleBaseType _RuleBaseType;
        private Core.Data.IImage _Image;
        private Core.Data.ClassifierHistogram _ClassifierHistogram;
        private Core.Data.IImage _MaskImage;

        /// <summary>
        /// 処理アルゴリズムの種類
        /// </summary>
        public RuleBaseType RuleBaseType
        {
            get
            {
                return this._RuleBaseType;
            }
        }

        /// <summary>
        /// 画像
        /// </summary>
        public Core.Data.IImage Image
        {
            get
            {
                return this._Image;
            }
        }

        /// <summary>
        /// 分類アルゴリズムのヒストグラム
        /// </summary>
        public Core.Data.ClassifierHistogram ClassifierHistogram
        {
            get
            {
                return this._ClassifierHistogram;
            }
        }

        /// <summary>
        /// マスク画像
        /// </summary>
        public Core.Data.IImage MaskImage
        {
            get
            {
                return this._MaskImage;
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// The rule base type is always LuminanceClassification. The mask defaults to null.
        /// </summary>
        public LuminanceClassificationInputData(Core.Data.IImage image, Core.Data.ClassifierHistogram classifierHistogram, Core.Data.IImage mask = null)
        {
            this._RuleBaseType = RuleBaseType.LuminanceClassification;
            this._Image = image;
            this._ClassifierHistogram = classifierHistogram;
            this._MaskImage = mask;
        }
        #endregion
    }
    #endregion
}
