/*
 * Carries the outcome of a luminance classification rule: the classified input image and the
 * resulting classifier histogram. Clone produces its own histogram copy while sharing the input
 * image reference. Dispose frees the histogram exactly once and leaves the input image alone.
 */
using Belsarel.VI.Core.Data;
using System;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification
{
    /// <inheritdoc/>
    public class LuminanceClassificationOutputData : IRuleBaseOutputData
    {
        /// <inheritdoc/>
        public RuleBaseType RuleBaseType => RuleBaseType.LuminanceClassification;

        /// <inheritdoc/>
        public IImage InputImage { get; set; }

        /// <summary>
        /// 分類結果ヒストグラム。
        /// </summary>
        public ClassifierHistogram ClassifierHistogram { get; private set; }

        /// <summary>
        /// <see cref="LuminanceClassificationOutputData"/> インスタンスを初期化します。
        /// </summary>
        /// <param name="inputImage">入力画像。</param>
        /// <param name="classifierHistogram">分類結果ヒストグラム。</param>
        public LuminanceClassificationOutputData(IImage inputImage, ClassifierHistogram classifierHistogram)
        {
            InputImage = inputImage;
            ClassifierHistogram = classifierHistogram;
        }

        /// <inheritdoc/>
        public IImageProcessingOutput Clone()
        {
            // The histogram is null after Dispose, so cloning a disposed instance gives a new
            // instance with a null histogram instead of throwing.
            return new LuminanceClassificationOutputData(InputImage, ClassifierHistogram?.Clone());
        }

        #region IDisposable

        // 重複する呼び出しを検出するには
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose call stops here, so the histogram is disposed only once.
            if (disposedValue)
                return;

            if (disposing)
            {
                ClassifierHistogram?.Dispose();
                // Nulling the property after disposal keeps Clone from copying a histogram that
                // has already been released.
                ClassifierHistogram = null;
            }

            this.disposedValue = true;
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
