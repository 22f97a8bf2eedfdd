/*
 * Pairs one processing step with the method value that names it. The constructor also passes a
 * processing number, together with RuleBaseType.ImageProcessing, to the RuleBaseData base.
 * ImageProcessingDataList reads these entries in order: it filters them by number, skips those
 * whose method is Input and handles Resize separately. So the method value steers the pipeline,
 * while the IImageProcessing object does the pixel work. Nothing here checks that the method and
 * the object's type agree.
 */
using System;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;


namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// 画像処理データクラス
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(GaussianImageProcessing))]
    [KnownType(typeof(MedianImageProcessing))]
    [KnownType(typeof(MeanImageProcessing))]
    [KnownType(typeof(BilateralImageProcessing))]
    [KnownType(typeof(SharpnessImageProcessing))]
    [KnownType(typeof(ContrastSmoothingImageProcessing))]
    [KnownType(typeof(BinarizationImageProcessing))]
    [KnownType(typeof(BinarizationAdaptiveImageProcessing))]
    [KnownType(typeof(ResizeImageProcessing))]
    [KnownType(typeof(GrayscaleImageProcessing))]
    [KnownType(typeof(GammaImageProcessing))]
    [KnownType(typeof(SobelImageProcessing))]
    [KnownType(typeof(LaplacianImageProcessing))]
    [KnownType(typeof(PrewittImageProcessing))]
    [KnownType(typeof(DilateImageProcessing))]
    [KnownType(typeof(ErodeImageProcessing))]
    [KnownType(typeof(OpeningImageProcessing))]
    [KnownType(typeof(ClosingImageProcessing))]
    [KnownType(typeof(BlobImageProcessing))]
    [KnownType(typeof(FillImageProcessing))]
    [KnownType(typeof(BrightnessAndContrastImageProcessing))]
    [KnownType(typeof(ToneCurveImageProcessing))]

    public class ImageProcessingData : RuleBaseData
    {

        #region Field

        /// <summary>
        /// 画像処理方式
        /// </summary>
        private ImageProcessingMethod _ImageProcessingMethod = 0;

        /// <summary>
        /// 画像処理
        /// </summary>
        private IImageProcessing _ImageProcessing = null;

        #endregion

        #region Property

        /// <summary>
        /// 画像処理方式
        /// </summary>
        [DataMember(Name = "imageProcessingMethod")]
        public ImageProcessingMethod ImageProcessingMethod
        {
            get { return _ImageProcessingMethod; }
            set { _ImageProcessingMethod = value; }
        }

        /// <summary>
        /// 画像処理
        /// </summary>
        [DataMember(Name = "imageProcessing")]
        public IImageProcessing ImageProcessing
        {
            // ImageProcessing is typed as an interface, so the data contract serializer can
            // restore it only as one of the classes listed in the KnownType attributes on this
            // class. A new IImageProcessing implementation must be added to that list before it
            // can be serialized through this property.
            get { return _ImageProcessing; }
            set { _ImageProcessing = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="imageProcessingMethod">画像処理方式</param>
        /// <param name="imageProcessing">画像処理</param>
        /// <param name="number">処理番号</param>
        public ImageProcessingData(ImageProcessingMethod imageProcessingMethod, IImageProcessing imageProcessing, int number) : base(RuleBaseType.ImageProcessing, number)
        {
            // Both values go through the public setters. DataContractSerializer does not run
            // constructors when it loads, so restored instances take these values from the
            // imageProcessingMethod and imageProcessing members instead.
            this.ImageProcessingMethod = imageProcessingMethod;
            this.ImageProcessing = imageProcessing;
        }

        #endregion

    }
}
