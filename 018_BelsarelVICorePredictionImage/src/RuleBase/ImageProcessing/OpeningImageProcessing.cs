/*
 * Applies a morphological opening to the image in place, using a kernel shape and either one
 * kernel size or separate X and Y sizes. Each constructor picks a mode by setting
 * IsSeparateKernels, and Process reads that flag to choose between the two Morphology overloads.
 * The flag and the sizes it selects must therefore stay consistent. All five values are data
 * members, so a restored instance follows the stored flag rather than a constructor.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// オープニング画像処理クラス
    /// </summary>
    [Serializable]
    [DataContract]
    public class OpeningImageProcessing : IImageProcessing
    {
        #region Field

        /// <summary>
        /// カーネルサイズ
        /// </summary>
        private int _KernelSize = 0;

        /// <summary>
        /// カーネルの形状
        /// </summary>
        private KernelShape _KernelShape = 0;

        /// <summary>
        /// x,y個別にカーネルサイズを指定するか
        /// </summary>
        private bool _IsSeparateKernels = false;

        /// <summary>
        /// Xカーネルサイズ
        /// </summary>
        private int _KernelSizeX = 0;

        /// <summary>
        /// Yカーネルサイズ
        /// </summary>
        private int _KernelSizeY = 0;

        #endregion

        #region Property

        /// <summary>
        /// カーネルサイズ
        /// </summary>
        [DataMember(Name = "kernelSize")]
        public int KernelSize
        {
            get { return _KernelSize; }
            set { _KernelSize = value; }
        }

        /// <summary>
        /// カーネルの形状
        /// </summary>
        [DataMember(Name = "kernelShape")]
        public KernelShape KernelShape
        {
            get { return _KernelShape; }
            set { _KernelShape = value; }
        }

        /// <summary>
        /// x,y個別にカーネルサイズを指定するか
        /// </summary>
        [DataMember(Name = "isSeparateKernels")]
        public bool IsSeparateKernels
        {
            get { return _IsSeparateKernels; }
            // Setting the flag copies no sizes between the modes. Switching it to true on an
            // object built with one size leaves KernelSizeX and KernelSizeY at 0 unless they are
            // set as well.
            set { _IsSeparateKernels = value; }
        }

        /// <summary>
        /// Xカーネルサイズ
        /// </summary>
        [DataMember(Name = "kernelSizeX")]
        public int KernelSizeX
        {
            get { return _KernelSizeX; }
            set { _KernelSizeX = value; }
        }

        /// <summary>
        /// Yカーネルサイズ
        /// </summary>
        [DataMember(Name = "kernelSizeY")]
        public int KernelSizeY
        {
            get { return _KernelSizeY; }
            set { _KernelSizeY = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="kernelSize">カーネルサイズ</param>
        /// <param name="kernelShape">カーネルの形状</param>
        public OpeningImageProcessing(int kernelSize, KernelShape kernelShape)
        {
            _KernelSize = kernelSize;
            _KernelShape = kernelShape;
            // In this mode the X and Y sizes stay at their default of 0 and Process ignores them.
            _IsSeparateKernels = false;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="kernelSizeX">Xカーネルサイズ</param>
        /// <param name="kernelSizeY">Yカーネルサイズ</param>
        /// <param name="kernelShape">カーネルの形状</param>
        public OpeningImageProcessing(int kernelSizeX, int kernelSizeY, KernelShape kernelShape)
        {
            _KernelSizeX = kernelSizeX;
            _KernelSizeY = kernelSizeY;
            _KernelShape = kernelShape;
            // In this mode KernelSize stays 0 and is not used while the flag is true.
            _IsSeparateKernels = true;
        }

        #endregion

        #region Processing

        /// <summary>
        /// 指定の画像に対してオープニング画像処理を行う
        /// </summary>
        /// <param name="image">対象の画像</param>
        public void Process(IImage image)
        {
            if (image == null)
                throw new ArgumentNullException(nameof(image));

            try
            {
                // For example, an object built with (3, 5, shape) has the flag set, and Morphology
                // gets X 3 and Y 5; one built with (3, shape) gets the single size 3.
                if (IsSeparateKernels)
                    image.Morphology(MorphologyType.Opening, KernelSizeX, KernelSizeY, KernelShape);
                else
                    image.Morphology(MorphologyType.Opening, KernelSize, KernelShape);
            }
            catch (Exception ex)
            {
                // A failure from either overload is logged and rethrown unchanged.
                LogManager.Logger.Error("オープニング画像処理中例外が発生しました", ex);
                throw;
            }
        }

        #endregion
    }
}
