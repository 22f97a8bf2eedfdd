/*
 * Image classifier backed by a LibTorch model in the native engine library. Load resolves the
 * model path under the runtime location and stores the native handle in NativeClassifier.
 * ProfileGpuMemoryUsage takes CUDA peak-memory readings before and after a piece of work.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Engine;

[Serializable]
[DataContract]
public class LibTorchImageClassifier : ImageClassifier
{
    [DataMember(Name = "modelFilePath")]
    public string ModelFilePath { get; set; }

    [DataMember(Name = "halfPrecision")]
    public bool HalfPrecision { get; set; }

    public override void Load(string runtimeLocation, string device = "", string? pythonPath = null)
    {
        try
        {
            LogManager.Logger.Information("Load LibTorch image classifier.");
            // An empty device argument falls back to the Device property. The class count comes
            // from OutputClassNames, so those names must be set before loading.
            NativeClassifier = LibTorchImageClassifier_Load(Path.Combine(runtimeLocation, ModelFilePath), HalfPrecision, OutputClassNames.Count, string.IsNullOrEmpty(device) ? Device : device);
        }
        catch (Exception ex)
        {
            LogManager.Logger.Error("Error occured when loading LibTorch image classifier.", ex);
            // Rethrown after logging so callers still see the load failure.
            throw;
        }
    }

    /// <summary>
    /// Call this before the work being measured. Invoking the returned function afterwards gives
    /// the device name and how much the peak allocation grew since this call.
    /// </summary>
    public override Func<(string, double)> ProfileGpuMemoryUsage()
    {
        CudaUtils.ResetPeakMemoryStats(Device);
        var start = CudaUtils.MaxMemoryAllocated(Device);
        return () =>
        {
            var endSize = CudaUtils.MaxMemoryAllocated(Device);
            return (Device, (double)(endSize - start));
        };
    }

    [DllImport("Belsarel.VI.Core.Engine.Native", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
    private static extern IntPtr LibTorchImageClassifier_Load([MarshalAs(UnmanagedType.LPWStr)] string modelFileName, bool halfPrecision, int numClasses, [MarshalAs(UnmanagedType.LPStr)] string deviceAndId = "");
}
