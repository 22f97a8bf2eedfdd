/*
 * Image segmenter that runs an OpenVINO model through the native engine library. Load stores the
 * native handle in NativeSegmenter. Predict reads the model's default input size from that handle.
 * If the first image differs, the batch is resized and the copies are segmented through the base
 * class. Each segmenter output then gets its original input image back, and every score map is
 * resized back to the first image's size. Finally the resized copies are disposed. Batches that
 * already match go straight to the base class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Engine;

[Serializable]
[DataContract]
public class OpenVinoImageSegmenter : ImageSegmenter
{
    [DllImport("Belsarel.VI.Core.Engine.Native", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
    private static extern IntPtr OpenVinoImageSegmenter_Load([MarshalAs(UnmanagedType.LPStr)] string modelFileName, [MarshalAs(UnmanagedType.LPWStr)] string weightFileName, int numClasses, [MarshalAs(UnmanagedType.LPStr)] string deviceAndId = "");
    [DllImport("Belsarel.VI.Core.Engine.Native")]
    private static extern int OpenVinoImageSegmenter_GetDefaultImageWidth(IntPtr nativePredictor);
    [DllImport("Belsarel.VI.Core.Engine.Native")]
    private static extern int OpenVinoImageSegmenter_GetDefaultImageHeight(IntPtr nativePredictor);

    [DataMember(Name = "modelFilePath")]
    public string ModelFilePath { get; set; }

    public override void Load(string runtimeLocation, string device = "", string? pythonPath = null)
    {
        try
        {
            LogManager.Logger.Information("Load OpenVINO image segmenter.");
            // An empty device falls back to Device, and the class count is taken from
            // OutputClassNames.
            NativeSegmenter = OpenVinoImageSegmenter_Load(Path.Combine(runtimeLocation, ModelFilePath), Path.Combine(runtimeLocation, ModelFilePath), OutputClassNames.Count, string.IsNullOrEmpty(device) ? Device : device);
        }
        catch (Exception ex)
        {
            LogManager.Logger.Error("Error occured when loading OpenVINO image segmenter.", ex);
            throw;
        }
    }

    public override IList<IImagePredictorOutput> Predict(IReadOnlyList<IImage> images)
    {
        if (images == null)
            throw new ArgumentNullException(nameof(images));
        if (images.Count == 0)
            throw new ArgumentOutOfRangeException(nameof(images));

        // Requires a loaded NativeSegmenter, because the default width and height are read from
        // it.
        var preprocessor = new OpenVinoImagePreprocessor(OpenVinoImageSegmenter_GetDefaultImageWidth(NativeSegmenter), OpenVinoImageSegmenter_GetDefaultImageHeight(NativeSegmenter));

        if (preprocessor.NeedsAdjustImageSize(images[0]))
        {
            LogManager.Logger.Debug($"Adjust image size.");
            // The size of the original images need to be adjusted.
            var resizedImages = new Dictionary<IImage, IImage>();
            try
            {
                resizedImages = preprocessor.ResizeImages(images);
                var predictorOutputs = base.Predict([.. resizedImages.Keys]);
                foreach (var predictorOutput in predictorOutputs)
                {
                    // Outputs of other types keep the resized input image, and their score maps
                    // are left unchanged.
                    if (predictorOutput is ImageSegmenterOutput output)
                    {
                        output.InputImage = resizedImages[output.InputImage];
                        var reversedScoreMaps = new Dictionary<string, IImage>();
                        try
                        {
                            foreach (var className in output.ScoreMaps.Keys)
                            {
                                // Uses the size that ResizeImages recorded on this preprocessor,
                                // which is the first image's size, for every output.
                                var reversedScoreMap = preprocessor.ReverseResizeImage(output.ScoreMaps[className]);
                                reversedScoreMaps.Add(className, reversedScoreMap);
                                // The model-size score map is disposed once its resized copy is in
                                // the new dictionary.
                                output.ScoreMaps[className].Dispose();
                            }
                            output.ScoreMaps = reversedScoreMaps;
                            // Set to null once ownership passes to the output, so the finally
                            // block disposes the new maps only when the loop failed partway
                            // through.
                            reversedScoreMaps = null;
                        }
                        finally
                        {
                            if (reversedScoreMaps != null)
                                foreach (var scoreMap in reversedScoreMaps.Values)
                                    scoreMap.Dispose();
                        }
                    }
                }
                return predictorOutputs;
            }
            finally
            {
                // The resized inputs are disposed only after each output has been pointed back at
                // its original image.
                foreach (var image in resizedImages.Keys)
                    image.Dispose();
            }
        }
        else
        {
            // The size of the original images is acceptable.
            return base.Predict(images);
        }
    }
}
