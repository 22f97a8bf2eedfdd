using System.Runtime.InteropServices;

// Stand-in for the C++ runtime functions of Keyence.NET's <Module> that 001_std/src/exception_ptr.cs calls
// (the MSVC CRT's __ExceptionPtrCopy/__ExceptionPtrDestroy and the array delete "avp"), written in C#.
internal static unsafe partial class Module1
{
    /// <summary>Copies the exception_ptr in <paramref name="source"/> into <paramref name="destination"/>.</summary>
    internal static void __ExceptionPtrCopy(std.exception_ptr* destination, std.exception_ptr* source)
    {
        *destination = *source;
    }

    /// <summary>Clears the exception_ptr, as destroying it leaves no exception behind.</summary>
    internal static void __ExceptionPtrDestroy(std.exception_ptr* pointer)
    {
        *pointer = default;
    }

    /// <summary>Frees a native buffer (operator delete[]); null is allowed.</summary>
    internal static void avp(sbyte* pointer)
    {
        NativeMemory.Free(pointer);
    }
}
