/*
 * Converts a 3- or 4-channel image to a single channel in place, chosen by GrayscaleType. The
 * conversion either uses the image's own grayscale conversion or keeps only one of the blue, green
 * or red planes. Images with any other channel count, including single-channel ones, are left
 * untouched. An unknown GrayscaleType value throws ArgumentOutOfRangeException, which is logged
 * and rethrown like any other failure.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// グレースケール画像処理クラス
    /// </summary>
    [Serializable]
    [DataContract]
    public class GrayscaleImageProcessing : IImageProcessing
    {
        #region Field

        /// <summary>
        /// グレースケールの変換方式
        /// </summary>
        private GrayscaleType _GrayscaleType = 0;

        #endregion

        #region Property

        /// <summary>
        /// グレースケールの変換方式
        /// </summary>
        [DataMember(Name = "grayScaleType")]
        public GrayscaleType GrayscaleType
        {
            get { return _GrayscaleType; }
            set { _GrayscaleType = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="grayscaleType">グレースケールの変換方式</param>
        public GrayscaleImageProcessing(GrayscaleType grayscaleType)
        {
            _GrayscaleType = grayscaleType;
        }

        #endregion

        #region Processing

        /// <summary>
        /// 指定の画像に対してグレースケール画像処理を行う
        /// </summary>
        /// <param name="image">対象の画像</param>
        public void Process(IImage image)
        {
            if (image == null)
                throw new ArgumentNullException(nameof(image));
            
            try
            {
                // Only 3 or 4 channels are handled; a 1-channel image, for example, returns here
                // unchanged and without an error.
                if (!(image.ChannelNum == 3 || image.ChannelNum == 4))
                    return;
                
                switch (GrayscaleType)
                {
                    case GrayscaleType.BGR:
                        {
                            image.GrayscaledImage();

                            break;
                        }
                    case GrayscaleType.B:
                        {
                            // The blue plane has to be copied out before GrayscaledImage runs,
                            // because after that call the image holds one channel and the colour
                            // planes are gone. The copy is then pasted at the origin over the gray
                            // result and disposed by the using block.
                            using (var bluePlaneClone = image.CreateSplitImage(ColorType.Blue))
                            {
                                image.GrayscaledImage();
                                image.PasteImage(bluePlaneClone, 0, 0);
                            }

                            break;
                        }
                    case GrayscaleType.G:
                        {
                            // This follows the same sequence as the blue case, keeping the plane
                            // for ColorType.Green.
                            using (var greenPlaneClone = image.CreateSplitImage(ColorType.Green))
                            {
                                image.GrayscaledImage();
                                image.PasteImage(greenPlaneClone, 0, 0);
                            }

                            break;
                        }
                    case GrayscaleType.R:
                        {
                            using (var redPlaneClone = image.CreateSplitImage(ColorType.Red))
                            {
                                image.GrayscaledImage();
                                image.PasteImage(redPlaneClone, 0, 0);
                            }

                            break;
                        }
                    default:
                        // Reached for any value other than BGR, B, G or R, for example an integer
                        // cast to GrayscaleType or an unexpected deserialized grayScaleType.
                        throw new ArgumentOutOfRangeException(_GrayscaleType.ToString());
                }
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("グレースケール画像処理中に例外が発生しました", ex);
                throw;
            }
        }

        #endregion
    }
}
