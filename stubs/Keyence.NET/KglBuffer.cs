using System.Runtime.InteropServices;

// Stand-in for Keyence.NET's KglBuffer: native memory that a stream fills with one frame.
namespace Keyence.NET
{
    public class KglBuffer : IDisposable
    {
        private IntPtr _data;
        private uint _size;
        private uint _acquiredSize;

        public KglResult allocate(uint size)
        {
            free();
            _data = Marshal.AllocHGlobal((IntPtr)size);
            _size = size;
            return KglResult.KGL_NO_ERROR;
        }

        public KglResult free()
        {
            if (_data != IntPtr.Zero)
                Marshal.FreeHGlobal(_data);
            _data = IntPtr.Zero;
            _size = _acquiredSize = 0;
            return KglResult.KGL_NO_ERROR;
        }

        /// <summary>
        /// Bytes of the frame written into the buffer.
        /// </summary>
        public uint getAcquiredSize() => _acquiredSize;

        public IntPtr getDataPointer() => _data;

        internal void Fill(KglCamera camera) => _acquiredSize = camera.WriteFrame(_data, _size);

        public void Dispose() => free();
    }
}
