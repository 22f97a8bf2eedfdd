using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// 画像処理用入力データクラス
    /// </summary>
    public class ImageProcessingInputData : IRuleBaseInputData
    {

        #region Field

        /// <summary>
        /// ルールベースタイプ
        /// </summary>
        private RuleBaseType _RuleBaseType = RuleBaseType.ImageProcessing;

        /// <summary>
        /// 画像
        /// </summary>
        private IImage _Image = null;

        /// <summary>
        /// マスク画像
        /// </summary>
        private IImage _MaskImage = null;

        #endregion

        #region Property

        /// <summary>
        /// ルールベースタイプ
        /// </summary>
        public RuleBaseType RuleBaseType
        {
            // Read-only; fixed to ImageProcessing so the list can recognize this input type.
            get { return _RuleBaseType; }
        }

        /// <summary>
        /// 画像
        /// </summary>
        public IImage Image
        {
            get { return _Image; }
        }

        /// <summary>
        /// マスク画像
        /// </summary>
        public IImage MaskImage
        {
            get { return _MaskImage; }
        }

        #endregion

        #region Constructor
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="image">画像</param>
        /// <param name="maskImage">マスク画像(初期値: null)</param>
        public ImageProcessingInputData(IImage image, IImage maskImage = null)
        {
            _RuleBaseType = RuleBaseType.ImageProcessing;
            // The image and mask are held as given; the list clones the image before processing.
            _Image = image;
            // Null means no mask is applied.
            _MaskImage = maskImage;
        }

        #endregion

    }
}
