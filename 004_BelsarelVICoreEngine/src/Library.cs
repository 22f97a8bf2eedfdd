/*
 * Prepares the process for the native engine library. A one-time initializer adds a CUDA library
 * folder, found beneath a Native directory next to this assembly, to both the DLL search
 * directories and PATH. It then registers a managed callback that forwards native log messages to
 * LogManager. Initialize has to run before other native calls that rely on that folder or on
 * native logging.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Belsarel.VI.Core.Logging;

internal static class DllDirectoryInitializer
{
    static bool loaded;

    public static void Initialize()
    {
        // The static flag turns every call after the first into a no-op. The flag is set only
        // after both steps finish, so if either step throws, a later call tries again.
        if (!loaded)
        {
            SetDllDirectory();
            NativeLogging.RegisterNativeLogger();
            loaded = true;
        }
    }

    static void SetDllDirectory()
    {
        var location = Path.Combine(Path.GetFullPath(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location)), "Native");
        if (Directory.Exists(location))
        {
            LogManager.Logger.Information($"Set dll search dir: {location}");
            var path = Environment.GetEnvironmentVariable("PATH")!;
            var expectedPath = Path.Combine(new string[] { location, "Cuda", "Libs", "bin", "x64" });
            // This substring check on PATH keeps repeated runs from adding the folder twice.
            if (!path.Contains(expectedPath))
            {
                LogManager.Logger.Information($"Append to PATH: {expectedPath}");
                Kernel32.AddDllDirectory(expectedPath);
                // The folder is prepended with a semicolon separator, so it is searched ahead of
                // the existing PATH entries.
                Environment.SetEnvironmentVariable("PATH", expectedPath + ';' + path);
            }
        }
    }

    static class Kernel32
    {
        [DllImport("kernel32", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool SetDefaultDllDirectories(uint directoryFlags);

        [DllImport("kernel32", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr AddDllDirectory(string lpPathName);
    }
}

internal static class NativeLogging
{
    [DllImport("Belsarel.VI.Core.Engine.Native", CharSet = CharSet.Ansi)]
    internal static extern void Logger_SetLogger([MarshalAs(UnmanagedType.FunctionPtr)] LogCallback logMethod);

    internal enum LogLevel
    {
        Trace,
        Debug,
        Information,
        Error
    }

    [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
    internal delegate void LogCallback(LogLevel level, [MarshalAs(UnmanagedType.LPStr)] string message);

    /// <summary>
    /// Kept in a static field so the delegate stays alive while native code holds its function
    /// pointer. Trace and Debug both map to Debug.
    /// </summary>
    private static LogCallback logHandler = (level, message) =>
    {
        LogManager.Logger.Log(new LogEntry(level switch { LogLevel.Error => Belsarel.VI.Core.Logging.LogLevel.Error, LogLevel.Information => Belsarel.VI.Core.Logging.LogLevel.Information, _ => Belsarel.VI.Core.Logging.LogLevel.Debug }, message));
    };

    public static void RegisterNativeLogger()
    {
        Logger_SetLogger(logHandler);
    }
}
