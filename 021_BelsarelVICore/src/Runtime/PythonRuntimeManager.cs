namespace Belsarel.VI.Core.Runtime
{
    /// <summary>
    /// アプリケーションに同梱する Python ランタイムの配置
    /// </summary>
    public static class PythonRuntimeManager
    {
        /// <summary>
        /// アセンブリのフォルダ内の Python ランタイムのフォルダ名
        /// </summary>
        public static string RuntimeRootDirName { get; set; } = "PythonRuntime";

        /// <summary>
        /// Python ランタイムのフォルダ内のサービススクリプトの相対パス（PythonService.DefaultServiceScriptPath と同じ）
        /// </summary>
        public static string ServicePyFileName { get; set; } = @"belsarel\service\service_process.py";
    }
}
