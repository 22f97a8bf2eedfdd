/*
 * Routes log messages from the native library into LogManager. RegisterLogger hands the static
 * delegate to the native side. Each callback prefixes the message with the library name and maps
 * the native level to a logger method. Because the delegate lives in a static field, it stays
 * reachable and is not collected while native code may still call it.
 */
using System;
using System.Runtime.InteropServices;

using Belsarel.VI.Core.Logging;

internal static class LoggerBridge
{
    private static NativeLogger.LogCallback _logCallback = (logLevel, message) =>
    {
        const string loggerName = "Belsarel.VI.Core.Imaging.ToshibaTeli.Native";

        switch (logLevel)
        {
            // No separate verbose method is used, so Verbose messages go to Debug just like Debug
            // messages.
            case NativeLogger.LogLevel.Verbose:
                LogManager.Logger.Debug($"[{loggerName}] {message}");
                break;
            case NativeLogger.LogLevel.Debug:
                LogManager.Logger.Debug($"[{loggerName}] {message}");
                break;
            case NativeLogger.LogLevel.Information:
                LogManager.Logger.Information($"[{loggerName}] {message}");
                break;
            case NativeLogger.LogLevel.Error:
                LogManager.Logger.Error($"[{loggerName}] {message}");
                break;
            default:
                // Any level value outside the four defined ones throws inside the callback.
                throw new ArgumentOutOfRangeException(nameof(logLevel), logLevel, null);
        }
    };

    public static void RegisterLogger()
    {
        NativeLogger.LoggerSetLogger(_logCallback);
    }

    private static class NativeLogger
    {
        /// <summary>
        /// The calling convention and string marshalling must match the way the native library
        /// invokes its callback.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate void LogCallback(LogLevel logLevel, [MarshalAs(UnmanagedType.LPStr)] string message);

        [DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "Logger_SetLogger", CharSet = CharSet.Ansi)]
        internal static extern void LoggerSetLogger([MarshalAs(UnmanagedType.FunctionPtr)] LogCallback callback);

        /// <summary>
        /// The values must match the integers the native library passes for each level.
        /// </summary>
        internal enum LogLevel
        {
            Verbose = 0,
            Debug = 1,
            Information = 2,
            Error = 3
        }
    }
}
