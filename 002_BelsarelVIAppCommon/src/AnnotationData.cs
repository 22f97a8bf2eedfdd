/*
 * Abstract base for annotation data, where subclasses state whether they are trainable and the
 * dispose pattern only records that disposal happened, releasing nothing itself.
 */
using System;

namespace Belsarel.VI.App.Common
{
    public abstract class AnnotationData : IAnnotationData, IDisposable
    {
        public abstract bool IsTrainable { get; }

        public virtual TaskType AnnotationType { get; set; }

        public virtual bool IsTrain { get; set; }

        private bool disposedValue;

        /// <summary>
        /// A second call finds disposedValue already set and does nothing; overrides that own
        /// resources release them here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        ~AnnotationData()
        {
            // このコードを変更しないでください。クリーンアップ コードを 'Dispose(bool disposing)' メソッドに記述します
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを 'Dispose(bool disposing)' メソッドに記述します
            Dispose(disposing: true);
            // The finalizer calls Dispose(false) and would run again otherwise, so suppressing it
            // after an explicit Dispose avoids that second pass.
            GC.SuppressFinalize(this);
        }
    }
}
