/*
 * Image segmenter backed by a LibTorch model in the native engine library. Load stores the native
 * handle in NativeSegmenter. GetPredictableSize scales the predictable image size by the usable
 * memory, and ProfileGpuMemoryUsage measures CUDA peak memory around a piece of work.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Engine;

[Serializable]
[DataContract]
public class LibTorchImageSegmenter : ImageSegmenter
{
    private const int DefaultPredictableSize = 2048;
    private const int DefaultpPredictableSizeMemory = 10000;
    private const int ModelInputSizeMultiple = 32;

    [DataMember(Name = "modelFilePath")]
    public string ModelFilePath { get; set; }

    [DataMember(Name = "halfPrecision")]
    public bool HalfPrecision { get; set; }

    /// <summary>
    /// Scales the configured size, or the default 2048, by UsableMemory relative to 10000, then
    /// rounds down to a multiple of 32. For example, UsableMemory 7000 gives 2048 × 0.7 = 1433.6,
    /// truncated to 1433, and 1433 / 32 × 32 = 1408. Without a UsableMemory value the size is
    /// returned unscaled and unrounded.
    /// </summary>
    protected override int GetPredictableSize()
    {
        if (UsableMemory != null)
        {
            var ratio = (double)UsableMemory / DefaultpPredictableSizeMemory;
            return (int)((PredictableSize ?? DefaultPredictableSize) * ratio) / ModelInputSizeMultiple * ModelInputSizeMultiple;
        }
        else
            return PredictableSize ?? DefaultPredictableSize;
    }

    public override void Load(string runtimeLocation, string device = "", string? pythonPath = null)
    {
        try
        {
            LogManager.Logger.Information("Load LibTorch image segmenter.");
            // An empty device falls back to Device, and the class count is taken from
            // OutputClassNames.
            NativeSegmenter = LibTorchImageSegmenter_Load(Path.Combine(runtimeLocation, ModelFilePath), HalfPrecision, OutputClassNames.Count, string.IsNullOrEmpty(device) ? Device : device);
        }
        catch (Exception ex)
        {
            LogManager.Logger.Error("Error occured when loading LibTorch image segmenter.", ex);
            throw;
        }
    }

    public override Func<(string, double)> ProfileGpuMemoryUsage()
    {
        // Peak stats are reset first, so the returned function reports only growth after this
        // call.
        CudaUtils.ResetPeakMemoryStats(Device);
        var start = CudaUtils.MaxMemoryAllocated(Device);
        return () =>
        {
            var endSize = CudaUtils.MaxMemoryAllocated(Device);
            return (Device, (double)(endSize - start));
        };
    }

    [DllImport("Belsarel.VI.Core.Engine.Native", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
    private static extern IntPtr LibTorchImageSegmenter_Load([MarshalAs(UnmanagedType.LPWStr)] string modelFileName, bool halfPrecision, int numClasses, [MarshalAs(UnmanagedType.LPStr)] string deviceAndId = "");
}
