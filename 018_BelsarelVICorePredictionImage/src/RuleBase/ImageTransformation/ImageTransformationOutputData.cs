/*
 * Holds the result of an image transformation rule: the image that went in and the image after
 * transformation. Clone copies the transformed image but shares the input image reference. Dispose
 * releases only the transformed image and never touches the input image.
 */
using Belsarel.VI.Core.Data;
using System;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation
{
    /// <inheritdoc/>
    public class ImageTransformationOutputData : IRuleBaseOutputData, IImageProcessingOutput
    {
        /// <inheritdoc/>
        public RuleBaseType RuleBaseType => RuleBaseType.ImageTransformation;

        /// <inheritdoc/>
        public IImage InputImage { get; set; }

        /// <summary>
        /// 入力画像に対して変形処理が施された画像。
        /// </summary>
        public IImage Image { get; private set; }

        /// <summary>
        /// <see cref="ImageTransformationOutputData"/> インスタンスを初期化します。
        /// </summary>
        /// <param name="inputImage">入力画像。</param>
        /// <param name="image">入力画像に対して変形処理が施された画像。</param>
        public ImageTransformationOutputData(IImage inputImage, IImage image)
        {
            this.InputImage = inputImage;
            this.Image = image;
        }

        /// <inheritdoc/>
        public IImageProcessingOutput Clone()
        {
            // The null-conditional call lets Clone run even after Dispose has cleared Image; the
            // copy then carries a null Image.
            return new ImageTransformationOutputData(this.InputImage, this.Image?.Clone());
        }

        #region IDisposable

        // 重複する呼び出しを検出するには
        private bool _disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose call returns here, so the transformed image is disposed at most
            // once.
            if (_disposedValue)
                return;

            if (disposing)
            {
                (this.Image as IDisposable)?.Dispose();
                // Clearing the reference makes a later Clone yield a null image rather than
                // cloning one that was already released.
                this.Image = null;
            }

            this._disposedValue = true;
        }

        // このコードは、破棄可能なパターンを正しく実装できるように追加されました。
        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool disposing) に記述します。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
