namespace Belsarel.VI.Core.Prediction.Image.Preprocessing
{
    using System;

    using Belsarel.VI.Core.Data;

    /// <summary>
    /// 画像加工用バッファ
    /// </summary>
    public class ProcessingImageBuffer : IDisposable
    {
        /// <summary>
        /// 画像加工用バッファの新しいインスタンスを生成する
        /// </summary>
        /// <param name="image">画像</param>
        /// <param name="disposableImage">参照が無くなったときに画像を破棄する場合は true</param>
        public ProcessingImageBuffer(IImage image, bool disposableImage = true)
        {
            Image = image ?? throw new ArgumentNullException(nameof(image));
            DisposableImage = disposableImage;

            // The image is shared by every clone of this buffer and disposed with the last one.
            ProcessingImageBufferHelper.AddReference(this);
        }

        /// <summary>
        /// 画像
        /// </summary>
        public IImage Image { get; }

        /// <summary>
        /// 参照が無くなったときに画像を破棄するか否か
        /// </summary>
        public bool DisposableImage { get; }

        /// <summary>
        /// 元画像上の領域
        /// </summary>
        public IBoundingBox BoundingBox { get; set; }

        /// <summary>
        /// マスク画像
        /// </summary>
        public IImage MaskImage { get; set; }

        /// <summary>
        /// マスク済みか否か
        /// </summary>
        public bool IsMasked { get; set; }

        /// <summary>
        /// この領域の処理結果（子タスクのクロップ・マスク処理が参照する）
        /// </summary>
        public IImageProcessingOutput Output { get; set; }

        /// <summary>
        /// 複製する。画像は共有し、マスク画像と処理結果は複製する。
        /// </summary>
        public ProcessingImageBuffer Clone()
        {
            return new ProcessingImageBuffer(Image, DisposableImage)
            {
                BoundingBox = BoundingBox?.Clone(),
                MaskImage = MaskImage?.Clone(),
                IsMasked = IsMasked,
                Output = Output?.Clone()
            };
        }

        #region IDisposable

        /// <summary>
        /// 破棄済みか否か
        /// </summary>
        private bool _DisposedValue;

        /// <summary>
        /// マスク画像と処理結果を破棄し、画像の参照を解放する
        /// </summary>
        public void Dispose()
        {
            if (_DisposedValue)
            {
                return;
            }

            MaskImage?.Dispose();
            MaskImage = null;
            Output?.Dispose();
            Output = null;
            ProcessingImageBufferHelper.Release(this);

            _DisposedValue = true;
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
