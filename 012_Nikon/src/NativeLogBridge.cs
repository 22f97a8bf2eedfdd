/*
 * Routes log messages from the native library into LogManager. RegisterLogger hands the native
 * side a callback, and the callback turns each level and message into a LogEntry. The delegate is
 * kept in a static field, so it stays reachable for as long as native code may call it.
 */
using System.Runtime.InteropServices;

using Belsarel.VI.Core.Logging;

internal static class NativeLogBridge
{
    public static void RegisterLogger()
    {
        NativeLogger.Logger_SetLogger(SetLogger);
    }

    /// <summary>
    /// The cast converts the native level to the logging library's LogLevel by its number, so the
    /// values 0 to 3 below must line up with that enum.
    /// </summary>
    private static NativeLogger.LogCallback SetLogger = (logLevel, message) =>
    {
        LogManager.Logger.Log(new LogEntry((LogLevel)logLevel, message, null), false);
    };

    private static class NativeLogger
    {
        internal enum LogLevel
        {
            Debug = 0,
            Information = 1,
            Warning = 2,
            Error = 3
        }

        /// <summary>
        /// Cdecl and ANSI must match the native callback signature; the message arrives as a char
        /// pointer and is marshalled into a string.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        internal delegate void LogCallback(LogLevel logLevel, [MarshalAs(UnmanagedType.LPStr)] string message);

        [DllImport("Belsarel.VI.Core.Imaging.Nikon.Native.dll", EntryPoint = "Logger_SetLogger", CharSet = CharSet.Ansi)]
        internal static extern void Logger_SetLogger(
            [MarshalAs(UnmanagedType.FunctionPtr)] LogCallback setLogger);

    }
}
