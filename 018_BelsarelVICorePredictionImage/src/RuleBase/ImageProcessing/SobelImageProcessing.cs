/*
 * Holds an X order, a Y order and a kernel size and, on Process, forwards all three unchanged to
 * the image's SobelFilter, which changes the image in place. None of the values is checked here,
 * so combinations the filter rejects surface as its exception, which is logged and rethrown. The
 * three values are serialized as xOrder, yOrder and kernelSize.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// Sobel画像処理クラス
    /// </summary>
    [Serializable]
    [DataContract]
    public class SobelImageProcessing : IImageProcessing
    {
        #region Field

        /// <summary>
        /// Xの次数
        /// </summary>
        private int _XOrder = 0;

        /// <summary>
        /// Yの次数
        /// </summary>
        private int _YOrder = 0;

        /// <summary>
        /// カーネルサイズ
        /// </summary>
        private int _KernelSize = 0;

        #endregion

        #region Property

        /// <summary>
        /// Xの次数
        /// </summary>
        [DataMember(Name = "xOrder")]
        public int XOrder
        {
            get { return _XOrder; }
            set { _XOrder = value; }
        }

        /// <summary>
        /// Yの次数
        /// </summary>
        [DataMember(Name = "yOrder")]
        public int YOrder
        {
            get { return _YOrder; }
            set { _YOrder = value; }
        }

        /// <summary>
        /// カーネルサイズ
        /// </summary>
        [DataMember(Name = "kernelSize")]
        public int KernelSize
        {
            get { return _KernelSize; }
            set { _KernelSize = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="xOrder">Xの次数</param>
        /// <param name="yOrder">Yの次数</param>
        /// <param name="kernelSize">カーネルサイズ</param>
        public SobelImageProcessing(int xOrder, int yOrder, int kernelSize)
        {
            _XOrder = xOrder;
            _YOrder = yOrder;
            // The constructor takes the values in the same order in which Process passes them on.
            _KernelSize = kernelSize;
        }

        #endregion

        #region Processing

        /// <summary>
        /// 指定の画像に対してSobel画像処理を行う
        /// </summary>
        /// <param name="image">対象の画像</param>
        public void Process(IImage image)
        {
            // A null image throws before the try and is not logged.
            if (image == null)
                throw new ArgumentNullException(nameof(image));

            try
            {
                // The argument order is X order, Y order, kernel size; swapping the first two
                // swaps the orders given to the filter, for example (1, 0, 3) versus (0, 1, 3).
                image.SobelFilter(XOrder, YOrder, KernelSize);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("Sobel画像処理中に例外が発生しました", ex);
                throw;
            }
        }

        #endregion
    }
}
