/*
 * Kills a process together with its child processes, then waits a bounded time for it to exit.
 */
using System.Diagnostics;

namespace Belsarel.VI.Core.Diagnosis.Vram
{
    /// <summary>
    /// Process の拡張メソッド
    /// </summary>
    public static class ProcessExtensions
    {
        /// <summary>
        /// プロセスとその子プロセスをすべて終了し、終了を指定時間（ms）まで待つ
        /// </summary>
        public static void KillTree(this Process process, int timeout)
        {
            if (!process.HasExited)
            {
                process.Kill(true);
            }
            // The wait runs even when the process had already exited; in that case it returns at
            // once.
            process.WaitForExit(timeout);
        }
    }
}
