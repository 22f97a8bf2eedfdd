/*
 * Holds named score maps produced by a score-map processing rule, together with the input image
 * they were computed from. RevertSize compares each map with the input image's width and height
 * and calls Resize on any map whose dimensions differ. It needs both InputImage and ScoreMaps to
 * be set. Clone builds a new dictionary of cloned maps but shares the input image, and Dispose
 * disposes every map while keeping the dictionary and the input image.
 */
using Belsarel.VI.Core.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing
{
    /// <inheritdoc/>
    public class ScoreMapProcessingOutputData : IRuleBaseOutputData
    {
        /// <inheritdoc/>
        public RuleBaseType RuleBaseType => RuleBaseType.ScoreMapProcessing;

        /// <inheritdoc/>
        public IImage InputImage { get; set; }

        /// <summary>
        /// スコアマップ
        /// </summary>
        public IReadOnlyDictionary<string, IImage> ScoreMaps { get; }

        /// <summary>
        /// <see cref="ScoreMapProcessingOutputData"/> インスタンスを初期化します。
        /// </summary>
        /// <param name="inputImage">入力画像。</param>
        /// <param name="scoreMaps">スコアマップ。</param>
        public ScoreMapProcessingOutputData(IImage inputImage, IReadOnlyDictionary<string, IImage> scoreMaps)
        {
            this.InputImage = inputImage;
            this.ScoreMaps = scoreMaps;
        }

        /// <summary>
        /// 指定した画像のサイズが入力画像のサイズと異なっているかを確認します。
        /// </summary>
        /// <param name="image">対象画像。</param>
        /// <returns>異なるサイズの場合は<see langword="true"/>。それ以外の場合は<see langword="false"/>。</returns>
        private bool isDifferentSize(IImage image)
        {
            // A difference in either dimension counts. For example, a 256x256 map checked against
            // a 1024x768 input returns true.
            return image.Width != this.InputImage.Width || image.Height != this.InputImage.Height;
        }

        /// <summary>
        /// スコアマップのサイズを復元します。
        /// </summary>
        public void RevertSize()
        {
            foreach (IImage scoreMap in this.ScoreMaps.Values)
            {
                if (isDifferentSize(scoreMap))
                {
                    // Bicubic mode is requested for both enlarging and shrinking. The value
                    // returned by Resize is not assigned back, so any effect has to come through
                    // the scoreMap object itself.
                    scoreMap.Resize(this.InputImage.Width, this.InputImage.Height, ResizeMode.Bicubic);
                }
            }
        }

        /// <inheritdoc/>
        public IImageProcessingOutput Clone()
        {
            IImage? inputImageClone = this.InputImage;
            // ToDictionary creates a separate dictionary with the same keys, so the clone's
            // entries are independent of the original. Each value is cloned and a null value stays
            // null. A null ScoreMaps yields a null dictionary.
            IReadOnlyDictionary<string, IImage>? scoreMapsClone = this.ScoreMaps?.ToDictionary(kvp => kvp.Key, kvp => kvp.Value?.Clone());

            return new ScoreMapProcessingOutputData(inputImageClone, scoreMapsClone);
        }

        #region IDisposable

        // 重複する呼び出しを検出するには
        private bool _disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            // Once the maps have been disposed, any further call returns here without doing
            // anything.
            if (_disposedValue)
                return;

            if (disposing)
            {
                if (this.ScoreMaps != null)
                {
                    // The as cast skips entries that are null or that do not implement
                    // IDisposable.
                    foreach (IImage scoreMap in this.ScoreMaps.Values)
                    {
                        (scoreMap as IDisposable)?.Dispose();
                    }
                }

                // The flag is set only on the disposing path, which is the one the public Dispose
                // always takes.
                this._disposedValue = true;
            }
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
