/*
 * Forwards log messages from the native imaging library into the managed logger once Register
 * passes the native side a callback.
 */
using System;
using System.Runtime.InteropServices;
using Belsarel.VI.Core.Logging;

internal static class LoggerBootstrap
{
	/// <summary>
	/// The static field keeps the delegate alive while native code holds its function pointer.
	/// </summary>
	private static NativeLogger.NativeLogCallback msProc = new NativeLogger.NativeLogCallback((level, message) =>
	{
		// The native level is cast directly, so its numbers must match LoggingEventType.
		LogManager.Logger.Log(new LogEntry((LoggingEventType)level, message, (Exception)null), false);
	});

	public static void Register()
	{
		NativeLogger.SetLogger(msProc);
	}

	private static class NativeLogger
	{
		[DllImport("Belsarel.VI.Core.Imaging.Sony.Native", EntryPoint = "Logger_SetLogger", CharSet = CharSet.Ansi)]
		internal static extern void SetLogger([MarshalAs(UnmanagedType.FunctionPtr)] NativeLogCallback callback);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
		internal delegate void NativeLogCallback(int Level, [MarshalAs(UnmanagedType.LPStr)] string Message);
	}
}
