using System.Runtime.InteropServices;

namespace Belsarel.VI.Core.Package
{
    /// <summary>
    /// Thin wrapper over the kernel32 restart-registration calls, so the running app is brought
    /// back by Windows when a package update forces it to close.
    /// </summary>
    public static class AppRelaunchHelper
    {
        /// <summary>
        /// Registers the active instance of an application for restart.
        /// </summary>
        /// <param name="pwzCommandLine">
        /// Pointer to a Unicode string that specifies the command-line arguments for the application when it is restarted.
        /// The maximum size of <paramref name="pwzCommandLine"/> is (RESTART_MAX_CMD_LINE + 1) characters.
        /// If pwzCommandLine is NULL or an empty string the command line will not include any arguments.
        /// </param>
        /// <param name="dwFlags">Restart flags that indicate the conditions under which the application will be restarted. This parameter can be a combination of the following values.</param>
        /// <returns>Returns S_OK if the function succeeds, or an HRESULT error code otherwise.</returns>
        public static uint RegisterApplicationRestart(string pwzCommandLine, RestartFlags dwFlags)
        {
            // The HRESULT is passed back unchanged; no exception is thrown on failure, so callers
            // must check the value themselves.
            return NativeMethods.RegisterApplicationRestart2(pwzCommandLine, dwFlags);
        }

        /// <summary>
        /// Cancels any previous registration, made either through <see cref="AppRelaunchHelper.RegisterApplicationRestart"/>, RegisterApplicationRecoveryCallback or the Windows Installer service, for automatic restart.
        /// </summary>
        /// <returns>Returns S_OK if the function succeeds, or an HRESULT error code otherwise.</returns>
        public static int UnregisterApplicationRestart()
        {
            // Return type is int here but uint for registration; compare both against zero rather
            // than against each other.
            return NativeMethods.UnregisterApplicationRestart2();
        }

        /// <summary>
        /// Defines the conditions under which an application can be restarted.
        /// </summary>
        [Flags]
        public enum RestartFlags
        {
            /// <summary>
            /// No flags.
            /// </summary>
            NONE,

            /// <summary>
            /// The application cannot be restarted if it terminated due to a crash.
            /// </summary>
            RESTART_NO_CRASH = 1,

            /// <summary>
            /// The application cannot be restarted if it terminated due to a hang.
            /// </summary>
            RESTART_NO_HANG = 2,

            /// <summary>
            /// The application cannot be restarted due to patching.
            /// </summary>
            RESTART_NO_PATCH = 4,

            /// <summary>
            /// The application cannot be restarted due to restart by Restart Manager.
            /// </summary>
            RESTART_NO_REBOOT = 8
        }

        /// <summary>
        /// The imports are renamed with a "2" suffix so the public wrappers can keep the Win32
        /// names without colliding.
        /// </summary>
        private class NativeMethods
        {

            /// <summary>
            /// CharSet.Unicode is required because the entry point takes a wide string; ANSI
            /// marshalling would pass the wrong buffer.
            /// </summary>
            [DllImport("kernel32.dll", EntryPoint = "RegisterApplicationRestart", CharSet = CharSet.Unicode)]
            internal static extern uint RegisterApplicationRestart2(string pwzCommandLine, RestartFlags dwFlags);

            [DllImport("kernel32.dll", EntryPoint = "UnregisterApplicationRestart")]
            internal static extern int UnregisterApplicationRestart2();
        }
    }
}
