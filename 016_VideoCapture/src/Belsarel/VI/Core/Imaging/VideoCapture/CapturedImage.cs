/*
 * Holds one captured frame as an IImage, together with when it was taken and how long capture
 * took, and releases that image through the standard dispose pattern.
 */
using System;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Imaging.VideoCapture
{
    public class CapturedImage : IDisposable
    {
        private DateTime mCapturedTime;
        private TimeSpan mCaptureDuration;
        private IImage mImage;

        private bool mDisposed;

        public DateTime CapturedTime
        {
            get { return mCapturedTime; }
            set { mCapturedTime = value; }
        }

        public TimeSpan CaptureDuration
        {
            get { return mCaptureDuration; }
            set { mCaptureDuration = value; }
        }

        public IImage Image
        {
            get { return mImage; }
            set { mImage = value; }
        }

        #region Finalize / Dispose

        /// <summary>
        /// The image is released only when disposing is true, because on the finalizer path it may
        /// already be finalized; mDisposed turns every later call into a no-op.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!mDisposed)
            {
                if (disposing)
                {
                    Image?.Dispose();
                    // Later reads of Image then return null instead of a disposed object.
                    Image = null;
                }

                mDisposed = true;
            }
        }

        ~CapturedImage()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            // Cleanup has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        #endregion Finalize / Dispose
    }
}
