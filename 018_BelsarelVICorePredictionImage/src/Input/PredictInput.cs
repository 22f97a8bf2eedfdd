/*
 * Holds the inference input format and the image height and width as plain backing-field
 * properties with no validation. Height and Width are publicly settable, but Format can only be
 * changed from inside the class hierarchy.
 */
namespace Belsarel.VI.Core.Prediction.Image.Input
{
    /// <summary>
    /// 推論入力
    /// </summary>
    public class PredictInput : IPredictInput
    {
        #region Properties / Indexers
        private PredictInputFormat _Format;
        /// <summary>
        /// 推論種類
        /// </summary>
        public PredictInputFormat Format
        {
            get
            {
                return _Format;
            }
            // The class defines no constructor, so Format keeps its enum default until a derived
            // class assigns it.
            protected set
            {
                _Format = value;
            }
        }

        private int _Height;
        /// <summary>
        /// 画像高さ
        /// </summary>
        public int Height
        {
            get
            {
                return _Height;
            }
            // Any int is accepted, including zero and negative values.
            set
            {
                _Height = value;
            }
        }

        private int _Width;
        /// <summary>
        /// 画像幅
        /// </summary>
        public int Width
        {
            get
            {
                return _Width;
            }
            set
            {
                _Width = value;
            }
        }
        #endregion

        #region Constructors
        #endregion
    }
}
