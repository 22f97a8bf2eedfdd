/*
 * Carries one segmented input together with its score maps: one single-channel image per output
 * class name, keyed by that name, as ImageSegmenter builds them. Clone gives the copy its own
 * score-map images but shares the input image. Dispose runs the base disposal first and then
 * disposes every score map, so each output owns the maps it holds.
 */
using Belsarel.VI.Core.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 分割器输出。
    /// </summary>
    public class ImageSegmenterOutput : ImagePredictorOutput, IImageSegmenterOutput
    {
        ///<inheritdoc/>
        public IReadOnlyDictionary<string, IImage> ScoreMaps
        {
            get => this._scoreMaps;
            set => this._scoreMaps = value;
        }
        private IReadOnlyDictionary<string, IImage> _scoreMaps;

        /// <summary>
        /// 初始化 <see cref="ImageSegmenterOutput"/> 类的实例。
        /// </summary>
        public ImageSegmenterOutput() : base(ImagePredictorType.Segmentation)
        {

        }

        ///<inheritdoc/>
        public override IImageProcessingOutput Clone()
        {
            // Each score map is cloned, so disposing either output leaves the other's maps intact;
            // a null dictionary or a null entry stays null.
            ImageSegmenterOutput output = new()
            {
                InputImage = this.InputImage,
                ScoreMaps = this.ScoreMaps?.ToDictionary(x => x.Key, x => x.Value?.Clone()),
            };
            return output;
        }

        #region IDisposable 成员

        /// <summary>
        /// 释放托管资源。
        /// </summary>
        /// <param name="disposing">是否释放托管资源。</param>
        protected override void Dispose(bool disposing)
        {
            // 先释放引用对象。
            base.Dispose(disposing);

            // The flag makes repeated Dispose calls skip the maps, so no map is disposed twice.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (this.ScoreMaps != null)
                    {
                        foreach (var image in this.ScoreMaps.Values)
                        {
                            image.Dispose();
                        }

                        this.ScoreMaps = null;
                    }
                }

                this.disposedValue = true;
            }
        }

        private bool disposedValue;

        #endregion
    }
}
