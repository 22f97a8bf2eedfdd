/*
 * Image classifier that runs an OpenVINO model through the native engine library. Load stores the
 * native handle in NativeClassifier. Predict asks that handle for the model's default input size.
 * When the first image has a different size, the whole batch is resized with
 * OpenVinoImagePreprocessor and the copies are classified through the base class. Each output is
 * then pointed back at its original image, and the copies are disposed.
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
public class OpenVinoImageClassifier : ImageClassifier
{
    [DllImport("Belsarel.VI.Core.Engine.Native", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
    private static extern IntPtr OpenVinoImageClassifier_Load([MarshalAs(UnmanagedType.LPStr)] string modelFileName, [MarshalAs(UnmanagedType.LPWStr)] string weightFileName, int numClasses, [MarshalAs(UnmanagedType.LPStr)] string deviceAndId = "");
    [DllImport("Belsarel.VI.Core.Engine.Native")]
    private static extern int OpenVinoImageClassifier_GetDefaultImageWidth(IntPtr nativePredictor);
    [DllImport("Belsarel.VI.Core.Engine.Native")]
    private static extern int OpenVinoImageClassifier_GetDefaultImageHeight(IntPtr nativePredictor);

    [DataMember(Name = "modelFilePath")]
    public string ModelFilePath { get; set; }

    public override void Load(string runtimeLocation, string device = "", string? pythonPath = null)
    {
        try
        {
            LogManager.Logger.Information("Load OpenVINO image classifier.");
            // An empty device falls back to Device, and the class count comes from
            // OutputClassNames.
            NativeClassifier = OpenVinoImageClassifier_Load(Path.Combine(runtimeLocation, ModelFilePath), Path.Combine(runtimeLocation, ModelFilePath), OutputClassNames.Count, string.IsNullOrEmpty(device) ? Device : device);
        }
        catch (Exception ex)
        {
            LogManager.Logger.Error("Error occured when loading OpenVINO image classifier.", ex);
            throw;
        }
    }

    public override IList<IImagePredictorOutput> Predict(IReadOnlyList<IImage> images)
    {
        if (images == null)
            throw new ArgumentNullException(nameof(images));
        if (images.Count == 0)
            throw new ArgumentOutOfRangeException(nameof(images));

        // Needs a loaded NativeClassifier, because the default width and height are read from the
        // native model.
        var preprocessor = new OpenVinoImagePreprocessor(OpenVinoImageClassifier_GetDefaultImageWidth(NativeClassifier), OpenVinoImageClassifier_GetDefaultImageHeight(NativeClassifier));

        // Only the first image's size is checked, so the batch is either resized or passed through
        // as a whole.
        if (preprocessor.NeedsAdjustImageSize(images[0]))
        {
            LogManager.Logger.Debug($"Adjust image size.");
            // The size of the original images need to be adjusted.
            var resizedImages = new Dictionary<IImage, IImage>();
            try
            {
                resizedImages = preprocessor.ResizeImages(images);
                // Outputs are matched back by key rather than by position, so the order of the
                // dictionary's keys does not matter.
                var predictorOutputs = base.Predict([.. resizedImages.Keys]);
                foreach (var predictorOutput in predictorOutputs)
                    predictorOutput.InputImage = resizedImages[predictorOutput.InputImage];
                return predictorOutputs;
            }
            finally
            {
                // The resized copies are disposed only after the outputs point at the originals.
                // If resizing threw, the dictionary is still empty and nothing is disposed here.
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
