// Stand-in for System.Runtime.InteropServices.WindowsRuntime.WindowsRuntimeBufferExtensions (the .NET projection of
// the Windows SDK): a byte array seen as an IBuffer, and back.
using Windows.Storage.Streams;

namespace System.Runtime.InteropServices.WindowsRuntime
{
    public static class WindowsRuntimeBufferExtensions
    {
        public static IBuffer AsBuffer(this byte[] source) => new ArrayBuffer(source ?? throw new ArgumentNullException(nameof(source)));

        public static byte[] ToArray(this IBuffer source) => ((ArrayBuffer)source).Bytes.ToArray();

        private sealed class ArrayBuffer(byte[] bytes) : IBuffer
        {
            public byte[] Bytes { get; } = bytes;

            public uint Length => (uint)Bytes.Length;
        }
    }
}
