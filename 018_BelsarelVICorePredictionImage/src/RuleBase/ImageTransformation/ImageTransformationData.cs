/*
 * Applies an ordered list of image transformation entries to one input image. CreateInputData
 * takes the image, bounding box and optional mask from a ProcessingImageBuffer, and Process then
 * runs each enabled entry whose Number lies in the requested range. The image handed to each
 * transformation comes from image.Clone(). The original and the transformed result are returned
 * together. The serializable entry type pairs a method kind with the transformation that performs
 * it.
 */
using System;
using System.Runtime.Serialization;
using System.Diagnostics;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using Belsarel.VI.Core.Logging;
using System.Drawing;


namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation
{
    #region クラス
    /// <summary>
    /// The KnownType attributes let the data contract serializer rebuild the concrete
    /// transformation behind the interface-typed ImageTransformation property. A concrete type not
    /// listed here cannot be deserialized into that property.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(KeystoneCorrectionImageTransformation))]
    [KnownType(typeof(PolarImageTransformation))]
    [KnownType(typeof(RotationImageTransformation))]
    public class ImageTransformationData : RuleBaseData
    {
        #region プロパティ
        private ImageTransformationMethod _ImageTransformationMethod;
        private IImageTransformation _ImageTransformation;


        /// <summary>
        /// 画像変換アルゴリズムの種類
        /// </summary>
        [DataMember(Name = "imageTransformationMethod")]
        public ImageTransformationMethod ImageTransformationMethod
        {
            get
            {
                return this._ImageTransformationMethod;
            }
            set
            {
                this._ImageTransformationMethod = value;
            }
        }
        
        /// <summary>
        /// 画像変換アルゴリズム
        /// </summary>
        [DataMember(Name = "imageTransformation")]
        public IImageTransformation ImageTransformation
        {
            get
            {
                return this._ImageTransformation;
            }
            set
            {
                this._ImageTransformation = value;
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// The rule base type is fixed to ImageTransformation. The number is stored by the base
        /// class, and Process later compares it with its start and end range.
        /// </summary>
        public ImageTransformationData(ImageTransformationMethod imageTransformationMethod, IImageTransformation imageTransformation, int number)
            :base(RuleBaseType.ImageTransformation, number)
        {
            this.ImageTransformationMethod = imageTransformationMethod;
            this.ImageTransformation = imageTransformation;
        }
        #endregion
    }

    /// <summary>
    /// 画像変換アルゴリズムデータのリスト
    /// </summary>
    [Serializable]
    [DataContract]
    public class ImageTransformationDataList : RuleBaseDataList
    {
        #region メソッド
        /// <summary>
        /// 画像変換アルゴリズムデータを用いて画像を処理する
        /// </summary>
        public override IRuleBaseOutputData Process(IRuleBaseInputData ruleBaseInputData, int startNumber = int.MinValue, int endNumber = int.MaxValue)
        {
            // Input of any other type yields null rather than an exception, so callers must check
            // the result.
            if (!(ruleBaseInputData is ImageTransformationInputData))
            {
                return null;
            }

            var image = ((ImageTransformationInputData)ruleBaseInputData).Image;
            var boundingBox = ((ImageTransformationInputData)ruleBaseInputData).BoundingBox;
            var maskImage = ((ImageTransformationInputData)ruleBaseInputData).MaskImage;

            // Every transformation works on this clone, not on the caller's image. The output
            // carries both, so the untouched input and the result can be compared.
            var outputImage = image.Clone();
            // CurrentIndex starts at -1 and is raised before any checks. It therefore holds the
            // position of the entry being looked at, skipped entries included. Example: while the
            // third entry runs it is 2. If that entry throws, it stays at 2.
            this.CurrentIndex = -1;

            try
            {
                foreach (var ruleBaseData in this.RuleBaseDatas)
                {
                    this.CurrentIndex++;
                    
                    if (ruleBaseData is ImageTransformationData)
                    {
                        var imageTransformationData = (ImageTransformationData)ruleBaseData;

                        //未使用アルゴリズムの場合はスルー
                        if (imageTransformationData.Number < startNumber || imageTransformationData.Number > endNumber || imageTransformationData.ImageTransformationMethod == ImageTransformationMethod.NonUsed) continue;

                        // The same outputImage goes to every entry, so any change an entry makes
                        // is what the next entry receives. List order is application order.
                        imageTransformationData.ImageTransformation.Process(outputImage, boundingBox, maskImage);
                    }
                }

                return new ImageTransformationOutputData(image, outputImage);
            }
            catch (Exception ex)
            {
                // The bare throw rethrows the same exception after logging, keeping its original
                // stack trace.
                LogManager.Logger.Error("エラー発生", ex);
                throw;
            }
        }
        
        /// <summary>
        /// 画像変換アルゴリズムデータ用の入力データを生成する
        /// </summary>
        public override IRuleBaseInputData CreateInputData(ProcessingImageBuffer processingImageBuffer)
        {
            if (processingImageBuffer == null)
            {
                throw new ArgumentNullException();
            }

            var image = processingImageBuffer.Image;
            var boundingBox = processingImageBuffer.BoundingBox;
            // The mask is passed only when the buffer reports IsMasked. Otherwise the input data
            // gets null, even if a mask image is present.
            var maskImage = processingImageBuffer.IsMasked ? processingImageBuffer.MaskImage : null;

            return new ImageTransformationInputData(image,boundingBox, maskImage);
        }
        #endregion
    }
    #endregion

    #region 入力データ
    /// <summary>
    /// 画像変換アルゴリズムデータ用入力データのクラス
    /// </summary>
    public class ImageTransformationInputData : Core.Prediction.Image.RuleBase.IRuleBaseInputData
    {
        #region プロパティ
        private RuleBaseType _RuleBaseType;
        private Core.Data.IImage _Image;
        private Core.Data.IBoundingBox _BoundingBox;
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
        /// バウンディングボックス
        /// </summary>
        public Core.Data.IBoundingBox BoundingBox
        {
            get
            {
                return this._BoundingBox;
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
        /// The rule base type is always ImageTransformation. The mask is optional and stays null
        /// when omitted.
        /// </summary>
        public ImageTransformationInputData(Core.Data.IImage image, Core.Data.IBoundingBox boundingBox, Core.Data.IImage maskImage = null)
        {
            this._RuleBaseType = RuleBaseType.ImageTransformation;
            this._Image = image;
            this._BoundingBox = boundingBox;
            this._MaskImage = maskImage;
        }
        #endregion
    }
    #endregion
}
