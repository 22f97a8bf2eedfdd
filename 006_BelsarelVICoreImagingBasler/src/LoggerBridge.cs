using System;
using System.Runtime.InteropServices;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Imaging.Basler
{
  /// <summary>
  /// Forwards the log messages of Belsarel.VI.Core.Imaging.Basler.Native to the application log.
  /// </summary>
  internal static class LoggerBridge
  {
    private const string LibraryName = "Belsarel.VI.Core.Imaging.Basler.Native";

    /// <summary>
    /// Held in a static field so the delegate outlives the function pointer the native library keeps.
    /// An unknown level is logged as an error rather than thrown across the native call.
    /// </summary>
    private static LogCallback m_LogCallback = (logLevel, message) =>
    {
      switch (logLevel)
      {
        case LogLevel.Verbose:
        case LogLevel.Debug:
          LogManager.Logger.Debug($"[{LibraryName}] {message}");
          break;
        case LogLevel.Information:
          LogManager.Logger.Information($"[{LibraryName}] {message}");
          break;
        default:
          LogManager.Logger.Error($"[{LibraryName}] {message}");
          break;
      }
    };

    public static void RegisterLogger()
    {
      Logger_SetLogger(m_LogCallback);
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    private delegate void LogCallback(LogLevel logLevel, [MarshalAs(UnmanagedType.LPStr)] string message);

    [DllImport(LibraryName, EntryPoint = "Logger_SetLogger", CharSet = CharSet.Ansi)]
    private static extern void Logger_SetLogger([MarshalAs(UnmanagedType.FunctionPtr)] LogCallback callback);

    private enum LogLevel
    {
      Verbose = 0,
      Debug = 1,
      Information = 2,
      Error = 3
    }
  }
}
