/*
 * Holds one alignment input that cannot be changed after construction, with its rule-base type
 * always set to Alignment. The steps run on ProcessingImage, which may be a score map, while Image
 * is kept so the output can refer to the original picture. The box and the optional mask come with
 * it.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment
{
    public class AlignmentInputData : IRuleBaseInputData
    {
        #region Members

        private RuleBaseType _RuleBaseType;
        private IImage _Image;
        private IImage _ProcessingImage;
        private IBoundingBox _BoundingBox;
        private IImage _MaskImage;

        #endregion

        #region Properties

        public RuleBaseType RuleBaseType
        {
            get { return _RuleBaseType; }
        }

        public IImage Image
        {
            get { return _Image; }
        }

        public IImage ProcessingImage
        {
            get { return _ProcessingImage; }
        }

        public IBoundingBox BoundingBox
        {
            get { return _BoundingBox; }
        }

        public IImage MaskImage
        {
            get { return _MaskImage; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The mask is optional and defaults to null. The alignment step passes it on, and AKAZE
        /// processing then builds the search descriptor without a mask.
        /// </summary>
        public AlignmentInputData(IImage image, IImage processingImage, IBoundingBox boundingBox, IImage mask = null)
        {
            _RuleBaseType = RuleBaseType.Alignment;
            _Image = image;
            _ProcessingImage = processingImage;
            _BoundingBox = boundingBox;
            _MaskImage = mask;
        }

        #endregion
    }
}
