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
        /// Python ランタイムのフォルダ内のサービススクリプトのファイル名
        /// </summary>
        public static string ServicePyFileName { get; set; } = "VI.Service.py";
    }
}
