/*
 * Stores a minimum and a maximum area and applies them to an image in place. Process first reduces
 * a multi-channel image to one channel, then binarizes it with a fixed threshold, then passes both
 * area bounds to FillContours. The bounds are serialized under the names minArea and maxArea, so
 * renaming those DataMember names breaks reading settings that were stored earlier.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// 穴埋め画像処理クラス
    /// </summary>
    [Serializable]
    [DataContract]
    public class FillImageProcessing : IImageProcessing
    {
        #region Field

        /// <summary>
        /// 最小面積
        /// </summary>
        private int _MinArea = 0;

        /// <summary>
        /// 最大面積
        /// </summary>
        private int _MaxArea = 0;

        #endregion

        #region Property

        /// <summary>
        /// 最小面積
        /// </summary>
        [DataMember(Name = "minArea")]
        public int MinArea
        {
            get { return _MinArea; }
            set { _MinArea = value; }
        }

        /// <summary>
        /// 最大面積
        /// </summary>
        [DataMember(Name = "maxArea")]
        public int MaxArea
        {
            get { return _MaxArea; }
            set { _MaxArea = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="minArea">最小面積</param>
        /// <param name="maxArea">最大面積</param>
        public FillImageProcessing(int minArea, int maxArea)
        {
            _MinArea = minArea;
            _MaxArea = maxArea;
        }

        #endregion

        #region Processing

        /// <summary>
        /// 指定の画像に対して穴埋め画像処理を行う
        /// </summary>
        /// <param name="image">対象の画像</param>
        public void Process(IImage image)
        {
            // A null image throws ArgumentNullException before the try block, so that case is not
            // logged.
            if (image == null)
                throw new ArgumentNullException(nameof(image));

            try
            {
                // The grayscale conversion has to come before Threshold, so that the threshold and
                // the contour fill always work on a single-channel image; a one-channel image is
                // used as it is.
                if (image.ChannelNum > 1)
                    image.GrayscaledImage();

                image.Threshold(0.5);
                image.FillContours(_MinArea, _MaxArea);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("穴埋め画像処理中に例外が発生しました", ex);
                throw;
            }
        }

        #endregion
    }
}
