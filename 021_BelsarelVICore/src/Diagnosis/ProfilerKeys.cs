/*
 * Builds section names for Profiler. For example, TaskPredict("A") gives "Task Predict - A", and
 * CudaUsage joins three parts the same way.
 */
namespace Belsarel.VI.Core.Diagnosis
{
    /// <summary>
    /// Profiler の区間名
    /// </summary>
    public static class ProfilerKeys
    {
        public static string Predict() => "Predict";

        public static string TaskPredict(string name) => $"Task Predict - {name}";

        public static string CudaUsage(string name, string profileName) => $"CUDA Usage - {name} - {profileName}";
    }
}
