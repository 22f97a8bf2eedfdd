namespace Belsarel.VI.Core.Engine;

using System;
using Serialization;
using Python;
using Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

/// <summary>
/// Text detector backed by an external Python recognition service, with optional second-pass
/// re-reading of low-score regions by a Japanese-only service.
/// </summary>
[DataContract]
public class PythonImageTextDetector : PythonImagePredictor
{
    #region Private Classes

    /// <summary>
    /// JSON payload sent to the service at startup; member names must match what the service script
    /// reads.
    /// </summary>
    [DataContract]
    private class InitialParameters
    {
        [DataMember(Name = "useGpu")]
        public bool UseGpu { get; set; }

        [DataMember(Name = "languages")]
        public List<string> Languages { get; set; }

        [DataMember(Name = "batchSize")]
        public int BatchSize { get; set; }
    }

    /// <summary>
    /// Per-image JSON reply from the service; one item per recognized text region.
    /// </summary>
    [DataContract]
    private class Output
    {
        [DataMember(Name = "items")]
        public List<OutputItem> Items { get; set; }
    }

    [DataContract]
    private class OutputItem
    {
        /// <summary>
        /// Coordinates are relative to the image the service was given, so re-read crops need an
        /// offset added back.
        /// </summary>
        [DataMember(Name = "x")]
        public int X { get; set; }

        [DataMember(Name = "y")]
        public int Y { get; set; }

        [DataMember(Name = "width")]
        public int Width { get; set; }

        [DataMember(Name = "height")]
        public int Height { get; set; }

        [DataMember(Name = "text")]
        public string Text { get; set; }

        [DataMember(Name = "probability")]
        public double Probability { get; set; }
    }

    #endregion

    #region DefaultValues

    public static readonly string DefalutPluginScriptPath = Path.Combine("Plugins", "pre_post_processing.py");

    #endregion

    #region Private Fields

    private List<string> _languages;
    private Dictionary<string, string> _errorCorrections;

    private bool _isRePredictionEnglish;
    private double _rePredictionEnglishScoreThreshold;
    private PythonService? _textPrediticonService;

    private bool _isDisposed = false;

    #endregion

    /// <summary>
    /// Gets or sets a value indicating whether to use the GPU for predictions.
    /// </summary>
    [DataMember(Name = "useGpu")]
    public bool UseGpu
    {
        get => field;
        private set
        {
            if (value)
            {
                // Setting the flag also selects the device string, so UseGpu and Device always
                // change together through this setter.
                Device = "cuda:0";
            }
            else
            {
                Device = "cpu";
            }
            field = value;
        }
    } = true;

    /// <summary>
    /// Gets the list of languages supported by the text detector.
    /// </summary>
    [DataMember(Name = "languages")]
    public List<string> Languages
    {
        get => _languages;
        private set => _languages = value;
    }

    /// <summary>
    /// Gets or sets the dictionary of error corrections.
    /// </summary>
    [DataMember(Name = "errorCorrections")]
    public Dictionary<string, string> ErrorCorrections
    {
        get => _errorCorrections;
        private set => _errorCorrections = value;
    }

    /// <summary>
    /// Gets or sets a value indicating whether to perform a re-prediction in English when the language is not English
    /// and the score is low.
    /// </summary>
    [DataMember(Name = "isRePredictionEnglish")]
    public bool IsRePredictionEnglish
    {
        get => _isRePredictionEnglish;
        set => _isRePredictionEnglish = value;
    }

    /// <summary>
    /// Gets or sets the score threshold for re-prediction in English when the language is not English.
    /// </summary>
    [DataMember(Name = "rePredictionEnglishScoreThreshold")]
    public double RePredictionEnglishScoreThreshold
    {
        get => _rePredictionEnglishScoreThreshold;
        set => _rePredictionEnglishScoreThreshold = value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PythonImageTextDetector"/> class.
    /// </summary>
    /// <param name="pythonPath">The path to the Python executable.</param>
    /// <param name="useGpu">A value indicating whether to use the GPU for predictions.</param>
    /// <param name="languages">The languages. If null, the value of Japanese and English are set.</param>
    /// <param name="errorCorrections">The error corrections.</param>
    /// <param name="servicePluginScriptPath">The plugin script path for the service.</param>
    /// <param name="serviceScriptPath">The script path for the service.</param>
    public PythonImageTextDetector(
        string pythonPath,
        bool useGpu,
        bool isRePredictionEnglish,
        double rePredictionEnglishScoreThreshold,
        IReadOnlyList<string>? languages = null,
        IReadOnlyDictionary<string, string>? errorCorrections = null,
        string? servicePluginScriptPath = null,
        string? serviceScriptPath = null) :
        base(ImagePredictorType.TextDetection, pythonPath, servicePluginScriptPath ?? Path.Combine(pythonPath, DefalutPluginScriptPath), serviceScriptPath)
    {
        UseGpu = useGpu;
        // Defaults to Japanese plus English; the re-read pass only starts when both are present.
        _languages = languages != null ? languages.ToList() : ["ja", "en"];
        // Copied into a private dictionary so later changes to the caller's map do not affect
        // corrections; null means no corrections.
        _errorCorrections = errorCorrections != null ? errorCorrections.Select(i => i).ToDictionary(p => p.Key, p => p.Value) : null;

        _isRePredictionEnglish = isRePredictionEnglish;
        _rePredictionEnglishScoreThreshold = rePredictionEnglishScoreThreshold;
    }

    /// <summary>
    /// Loads the image predictor.
    /// </summary>
    /// <param name="runtimeLocation">The runtime location.</param>
    /// <param name="device">The device.</param>
    /// <param name="pythonPath">The path to the Python executable.</param>
    public override void Load(string runtimeLocation, string device = "", string? pythonPath = null)
    {
        base.Load(runtimeLocation, device, pythonPath);

        // Any previous second service is disposed before deciding whether a new one is needed, so
        // a reload with re-reading off leaves none.
        _textPrediticonService?.Dispose();
        _textPrediticonService = null;
        
        if (!_isRePredictionEnglish)
        {
            return;
        }
        
        // The second pass needs both "ja" and "en" configured; otherwise no second service is
        // created.
        if (!_languages.Contains("ja") || !_languages.Contains("en"))
        {
            return;
        }

        // Languages are swapped to Japanese only just while startup parameters are built, then
        // restored, so the main service keeps the full list.
        var originalLanguages = _languages;
        _languages = ["ja"];
        _textPrediticonService = new PythonService(
            PythonPath!,
            ServicePluginScriptPath!,
            ServiceScriptPath!,
            WorkDirectoryPath,
            ProcessTimeout,
            MaxMMFileSize);
        _textPrediticonService.Startup(PrepareInitializeParameters(runtimeLocation, device));
        _languages = originalLanguages;
    }
    

    /// <summary>
    /// Prepares the initialize parameters.
    /// </summary>
    /// <param name="runtimeLocation">The runtime location.</param>
    /// <param name="device">The device.</param>
    /// <returns>The initialize parameters.</returns>
    protected override string PrepareInitializeParameters(string runtimeLocation, string device = "")
    {
        // An explicit device string overrides the UseGpu property; any device containing "cuda"
        // means GPU.
        var useGpu = UseGpu;
        if (!string.IsNullOrEmpty(device))
        {
            useGpu = device.Contains("cuda") ? true : false;
        }
        else
        {
            useGpu = UseGpu;
        }

        var parameters = new InitialParameters
        {
            UseGpu = useGpu,
            Languages = Languages,
            BatchSize = this.BatchSize,
        };
        return JsonSerializer.ToJsonString(parameters);
    }

    /// <summary>
    /// Parses the outputs of the image predictor.
    /// </summary>
    /// <param name="processOutputs">The process outputs.</param>
    /// <param name="originalImages">The original images.</param>
    /// <param name="preparedImages">The prepared images.</param>
    /// <returns>The parsed outputs.</returns>
    /// <exception cref="ArgumentNullException">Thrown when the process outputs or original images are null.</exception>
    protected override List<IImagePredictorOutput> ParseOutputs(IReadOnlyList<byte[]> processOutputs, IReadOnlyList<IImage> originalImages, IReadOnlyList<IImage> preparedImages)
    {
        if (processOutputs == null)
        {
            throw new ArgumentNullException(nameof(processOutputs));
        }

        if (originalImages == null)
        {
            throw new ArgumentNullException(nameof(originalImages));
        }

        // Create Results
        var results = new List<IImagePredictorOutput>();
        // Assumes processOutputs has at least one entry per original image, in the same order.
        for(var imageIndex = 0; imageIndex < originalImages.Count; imageIndex++)
        {
            var items = this.ParseOutput(processOutputs[imageIndex]);
            results.Add(new ImageTextDetectorOutput(originalImages[imageIndex], items));
        }

        // Without a started second service, the first-pass results are returned unchanged.
        if(!this.IsRePredictionEnglish || this._textPrediticonService == null)
        {
            return results;
        }

        var rePredictionTargets = this.GetRePredictionTargets(results);
        if(rePredictionTargets == null || !rePredictionTargets.Any())
        {
            return results;
        }

        // Each low-score region is cropped, re-read on its own, and its new items replace the
        // original item in that output.
        foreach(var target in rePredictionTargets)
        {
            var reResults = new List<IImageTextDetectorOutputItem>();
            foreach(var item in target.Value)
            {
                using var roiImage = target.Key.InputImage.CropRotatedRect(item.ROI);
                var bytes = this._textPrediticonService!.Process([roiImage])[0];
                // Passing the region's box offsets the crop-relative coordinates back into
                // full-image coordinates; for example a region at (100, 40) and a hit at (5, 2)
                // becomes (105, 42).
                reResults.AddRange(this.ParseOutput(bytes, item.ROI));
            }

            // Works on a copy of the item list, then assigns it back, so the output's list is
            // replaced rather than edited in place.
            var beforeItems = target.Key.Items.ToList();
            foreach(var item in target.Value)
            {
                // Removal relies on reference identity of the items collected from this same
                // output.
                beforeItems.Remove(item);
            }
            beforeItems.AddRange(reResults);
            target.Key.Items = beforeItems;
        }
        
        return results;
    }

    /// <summary>
    /// Parses the output item.
    /// </summary>
    /// <param name="bytes">The bytes to parse.</param>
    /// <param name="boundingBox">The bounding box to offset the coordinates.</param>
    /// <returns>The text detector output items.</returns>
    private IEnumerable<IImageTextDetectorOutputItem> ParseOutput(byte[] bytes, IBoundingBox? boundingBox = null)
    {
        // Corrected text goes first and the raw recognized text second, so both stay available.
        var resultItems =  JsonSerializer.FromJsonString<Output>(Encoding.UTF8.GetString(bytes)).Items
            .Select(i =>
            {
                // Width and height are kept as returned; only X and Y are shifted by the optional
                // box.
                var box = new BoundingBox() { Rect = new System.Drawing.Rectangle(i.X + (boundingBox?.X ?? 0), i.Y + (boundingBox?.Y ?? 0), i.Width, i.Height) };
                                                    return (item: i, box: box);
                                                   }
            ).Select(d => (d.item, d.box, text: TextDetectorUtils.CorrectText(d.item.Text, this.ErrorCorrections)))
            .Select(d => new ImageTextDetectorOutputItem(d.text, d.item.Text, d.box, d.item.Probability))
            .ToList();

        return resultItems;
    }

    /// <summary>
    /// Groups items scoring below the threshold by their output; returns an empty map when none
    /// qualify.
    /// </summary>
    private Dictionary<ImageTextDetectorOutput, List<ImageTextDetectorOutputItem>>? GetRePredictionTargets(List<IImagePredictorOutput> results)
    {
        if(results == null)
        {
            throw new ArgumentNullException(nameof(results));
        }

        var dictionary = new  Dictionary<ImageTextDetectorOutput, List<ImageTextDetectorOutputItem>>();
        foreach (var result in results)
        {
            if (result is not ImageTextDetectorOutput output)
            {
                continue;
            }

            foreach (var item in output.Items)
            {
                if (item is not ImageTextDetectorOutputItem textDetectorItem)
                {
                    continue;
                }
                // Scores equal to the threshold are kept; only strictly lower scores are re-read.
                if(textDetectorItem.Score >= this._rePredictionEnglishScoreThreshold)
                {
                    continue;
                }
                
                if (dictionary.ContainsKey(output))
                {
                    dictionary[output].Add(textDetectorItem);
                }
                else
                {
                    dictionary.Add(output, [textDetectorItem]);
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Performs resource cleanup.
    /// </summary>
    /// <param name="disposing">A value indicating whether to dispose of the resources.</param>
    protected override void Dispose(bool disposing)
    {
        // Guards against double disposal; both services are released and cleared only once.
        if (_isDisposed)
        {
            return;
        }

        if (disposing)
        {
            Service?.Dispose();
            Service = null;
            this._textPrediticonService?.Dispose();
            this._textPrediticonService = null;
        }

        _isDisposed = true;
    }
}
