using System;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// Defines the <see cref="ImagePredictorOutput" />
    /// </summary>
    public abstract class ImagePredictorOutput : IImagePredictorOutput, IDisposable
    {
        #region Constructor and Desturctor
        /// <summary>
        /// Initializes a new instance of the <see cref="ImagePredictorOutput"/> class.
        /// </summary>
        /// <param name="type">The inspectionType<see cref="ImagePredictorType"/></param>
        public ImagePredictorOutput(ImagePredictorType type)
        {
            // Unlike the predictor, Type has a public setter here, so it can change after
            // construction.
            Type = type;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the Type
        /// </summary>
        public ImagePredictorType Type { get => _inspectionType; set => _inspectionType = value; }
        private ImagePredictorType _inspectionType;

        /// <summary>
        /// Gets or sets the InputImage
        /// </summary>
        public IImage InputImage { get => _inputImage; set => _inputImage = value; }
        private IImage _inputImage;
        #endregion

        /// <summary>
        /// The Clone
        /// </summary>
        /// <returns>The <see cref="IImageProcessingOutput"/></returns>
        public abstract IImageProcessingOutput Clone();

        #region Methods
        /// <summary>
        /// The Dispose
        /// </summary>
        /// <param name="disposing">The disposing<see cref="bool"/></param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // This only marks the object disposed; derived classes release their own resources
                // in an override.
                disposedValue = true;
            }
        }

        /// <summary>
        /// The Dispose
        /// </summary>
        public void Dispose()
        {
            // 此代码添加此项以正确实现可处置模式。
            Dispose(disposing: true);
            // After an explicit Dispose, the finalizer does not run again.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The Finalize
        /// </summary>
        ~ImagePredictorOutput()
        {
            // 请勿更改此代码。将清理代码放入“Dispose(bool disposing)”中。
            Dispose(disposing: false);
        }
        #endregion
        #region fields
        private bool disposedValue;
        #endregion
    }
}
