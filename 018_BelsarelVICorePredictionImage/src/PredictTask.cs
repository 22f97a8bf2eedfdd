using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Diagnosis;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.Inspection;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image;

/// <summary>
/// 予測処理タスククラス
/// </summary>
[Serializable, DataContract]
[KnownType(typeof(LibTorchImageSegmenter))]
[KnownType(typeof(LibTorchImageClassifier))]
[KnownType(typeof(OpenVinoImageSegmenter))]
[KnownType(typeof(OpenVinoImageClassifier))]
[KnownType(typeof(PythonImageAnomalyDetector))]
[KnownType(typeof(PythonImageTextDetector))]
[KnownType(typeof(WindowsImageTextDetector))]
[KnownType(typeof(MaskSegmentedProcessor))]
[KnownType(typeof(MaskFixedProcessor))]
[KnownType(typeof(MaskInheritanceProcessor))]
[KnownType(typeof(CropSegmentedRectProcessor))]
[KnownType(typeof(CropSegmentedAutoRectProcessor))]
[KnownType(typeof(CropClassifiedRectProcessor))]
[KnownType(typeof(CropFixedRectProcessor))]
[KnownType(typeof(CropNoneProcessor))]
[KnownType(typeof(CropContourFixedRectProcessor))]
[KnownType(typeof(CropAlignedRectProcessor))]
[KnownType(typeof(CropComparisonRectProcessor))]
[KnownType(typeof(TaskInspector))]
public class PredictTask : ImageProcessingTask
{
    #region Constants

    /// <summary>
    /// 差分テンプレート画像のファイル名のサフィックス。
    /// </summary>
    [IgnoreDataMember]
    public const string DifferenceTemplateImageFileNameSuffix = "Diff.png";

    #endregion


    #region NonSerialized Fields

    /// <summary>
    /// 前処理の一時オブジェクト。
    /// </summary>
    [NonSerialized]
    private TemporaryPreprocessing? _tempPreprocessing = null;

    /// <summary>
    /// Set once Dispose has run, so a second call returns before touching the predictor, the
    /// preprocessing object or the base class again.
    /// </summary>
    private bool DisposedValue;

    #endregion


    #region Properties

    /// <summary>
    /// 予測エンジンを取得又は設定する。
    /// </summary>
    [DataMember(Name = "predictor")]
    public IImagePredictor? Predictor
    {
        // Initialize and Process dereference this without a null check, so it must be set before
        // they run; Warmup skips prediction when it is null, and Dispose sets it to null.
        get; set;
    }

    /// <summary>
    /// 予測前処理の画像を8ビットグレースケールにする場合は true。
    /// </summary>
    [DataMember(Name = "isGrayscale")]
    public bool IsGrayscale
    {
        get; set;
    }

    /// <summary>
    /// 予測前処理の画像をリサイズするサイズを取得又は設定する。
    /// 正の場合は横、負の場合は縦のリサイズ、0の場合はリサイズしない。
    /// </summary>
    [DataMember(Name = "resizeSize")]
    public int? ResizeSize
    {
        // Any non-null value, zero included, makes Process resize each score map to its buffer
        // image size. A value other than zero also scales text item rectangles and multiplies the
        // Warmup image side by its absolute value.
        get; set;
    }

    /// <summary>
    /// 予測前処理の画像を濃淡平坦化するタイルサイズを取得又は設定する。
    /// null の場合は平坦化しない。
    /// </summary>
    [DataMember(Name = "applyHistTileSize")]
    public int? ApplyHistTileSize
    {
        get; set;
    }

    /// <summary>
    /// ガンマ値を取得又は設定する。
    /// </summary>
    [DataMember(Name = "gammaValue")]
    public double? GammaValue
    {
        // GammaValue and ApplyHistTileSize are only passed on to TemporaryPreprocessing.
        // IsGrayscale is passed too, and it also forces a single channel for the Warmup dummy
        // image.
        get; set;
    }

    /// <summary>
    /// 差分処理を行う場合は true。
    /// </summary>
    [DataMember(Name = "useDifference")]
    public bool UseDifference
    {
        // Initialize builds a full template path only when this is true and a template file name
        // is set; in every other case it passes null to the temporary preprocessing.
        get; set;
    }

    /// <summary>
    /// 差分に使うテンプレート画像のファイル名。
    /// ファイルは編集モデルの <see cref="ImageEditorModel.RuntimeDirectoryPath"/> に配置する。
    /// </summary>
    [DataMember(Name = "differenceTemplateImageFileName")]
    public string? DifferenceTemplateImageFileName
    {
        // Stored as a bare name and joined with the directory of the runtime file in Initialize,
        // so the template has to sit beside that file.
        get; set;
    }

    /// <summary>
    /// 学習時の画像チャンネル数を取得又は設定する。
    /// </summary>
    [DataMember(Name = "trainingChannel")]
    public int? TrainingChannel
    {
        // When set, Process rejects any preprocessed image with a different channel count unless
        // the predictor is an anomaly detector. Warmup uses it as the dummy image channel count in
        // place of the caller's value.
        get; set;
    }

    #endregion


    #region Constructors

    /// <summary>
    /// コンストラクタ。
    /// </summary>
    public PredictTask(
        bool isGrayscale,
        int? resizeSize,
        int? applyHistTileSize,
        bool useDifference,
        string? differenceTemplateImageFilePath,
        double? gammaValue,
        IMaskProcessor? maskProcessor,
        ICropProcessor? cropProcessor,
        string? fixedMaskImageFilePath,
        IImagePredictor predictor,
        string name,
        int? trainingChannel)
        : base(maskProcessor, cropProcessor, fixedMaskImageFilePath, name)
    {
        // Set the given parameters to the properties
        this.IsGrayscale = isGrayscale;
        this.ResizeSize = resizeSize;
        this.ApplyHistTileSize = applyHistTileSize;
        this.DifferenceTemplateImageFileName = differenceTemplateImageFilePath;
        this.GammaValue = gammaValue;
        this.UseDifference = useDifference;
        this.Predictor = predictor;
        // The preprocessing object built below gets the bare template file name. Initialize
        // disposes it and builds one with the full path, so this instance only serves until then.
        this.TrainingChannel = trainingChannel;

        // Initialize the temporary preprocessing object
        _tempPreprocessing = new(
            IsGrayscale, ResizeSize, ApplyHistTileSize,
            UseDifference, DifferenceTemplateImageFileName,
            GammaValue);
    }

    #endregion


    #region Methods

    /// <summary>
    /// Initializes the predictor.
    /// </summary>
    /// <param name="runtimeFilePath">Path of the runtime file.</param>
    /// <param name="device">Target device.</param>
    /// <param name="pythonPath">Python path.</param>
    /// <exception cref="ArgumentNullException">
    /// The path is <see langword="null"/>.
    /// </exception>
    public override void Initialize(string runtimeFilePath, string device = "", string? pythonPath = null)
    {
        // A null path is rejected here, before a null directory could be passed on to the
        // predictor.
        if (runtimeFilePath == null)
            throw new ArgumentNullException(nameof(runtimeFilePath));

        // The predictor loads its model from the directory that holds the runtime file, not from
        // the file itself.
        Predictor!.Load(Path.GetDirectoryName(runtimeFilePath)!, device, pythonPath);

        // The previous preprocessing object, from the constructor or an earlier Initialize, is
        // disposed before it is replaced, so repeated calls do not leave it undisposed.
        _tempPreprocessing?.Dispose();
        // For example, a runtime file in directory D with template name T gives the path D/T.
        // Without difference processing, or without a name, the path is null.
        string diffTemplatePath = UseDifference && DifferenceTemplateImageFileName != null
            ? Path.Combine(Path.GetDirectoryName(runtimeFilePath) ?? string.Empty, DifferenceTemplateImageFileName)
            : null!;
        _tempPreprocessing = new(
            IsGrayscale, ResizeSize, ApplyHistTileSize,
            UseDifference, diffTemplatePath,
            GammaValue);

        // Base initialization runs last, once the predictor and the preprocessing are ready.
        base.Initialize(runtimeFilePath, device, pythonPath);
    }

    /// <summary>
    /// Predicts the results.
    /// </summary>
    /// <param name="originalImage">Original image.</param>
    /// <param name="imageBuffers">Captured image and results.</param>
    /// <param name="taskOutputs">Task outputs.</param>
    /// <param name="preprocessingImageBuffers">Preprocessing image buffers.</param>
    /// <returns>Captured image and results.</returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="originalImage"/> is <see langword="null"/>, or
    /// <paramref name="imageBuffers"/> is <see langword="null"/>.
    /// </exception>
    /// <exception cref="BelsarelException">
    /// The training channel number does not match the input image channel number.
    /// </exception>
    public override IList<ProcessingImageBuffer>? Process(
        IImage originalImage,
        IReadOnlyList<ProcessingImageBuffer> imageBuffers,
        IList<ITaskOutput> taskOutputs,
        List<ProcessingImageBuffer>? preprocessingImageBuffers = null)
    {
        if (originalImage == null)
            throw new ArgumentNullException(nameof(originalImage));

        if (imageBuffers == null)
            throw new ArgumentNullException(nameof(imageBuffers));

        if (taskOutputs == null)
            throw new ArgumentNullException(nameof(taskOutputs));

        // Taken before preprocessing, so the task output's time span covers preprocessing,
        // prediction and inspection.
        DateTime startTime = DateTime.Now;
        List<ProcessingImageBuffer>? preprocessingImageBuffersList = null;
        Dictionary<IImage, ProcessingImageBuffer>? tempImages = null;

        try
        {
            // Profile(Preprocessing)
            string id = Profiler.GenerateID("Preprocessing", Name);
            Profiler.Start(id);

            LogManager.Logger.Debug($"Preprocessing start ({originalImage?.Id}).");
            Preprocessor preprocessor = new(MaskProcessor!, CropProcessor!);
            // Mask and crop run first. This method owns the buffers they return until it hands
            // them back, and it disposes them if any later step throws.
            preprocessingImageBuffersList = preprocessor.PreprocessImage(originalImage!, imageBuffers);
            LogManager.Logger.Debug($"Preprocessing end ({originalImage?.Id}).");

            Profiler.End(id);

            // Profile(Image processing)
            id = Profiler.GenerateID("Image processing", Name);
            Profiler.Start(id);

            LogManager.Logger.Debug($"Image processing start ({originalImage?.Id}).");
            // The temporary preprocessing may return a map from temporary images to the buffers
            // they came from, or null. Those temporary images are disposed in the finally block.
            tempImages = _tempPreprocessing!.PreprocessImageTemp(preprocessingImageBuffersList);
            LogManager.Logger.Debug($"Image processing end ({originalImage?.Id}).");

            Profiler.End(id);

            LogManager.Logger.Debug($"Preprocessing all end ({originalImage?.Id}).");

            // Linq alternative statement for referencing preprocessing image buffers
            Dictionary<IImage, ProcessingImageBuffer> images;
            if (tempImages != null)
            {
                // Buffers that no temporary image refers to are removed and disposed, so the
                // returned list holds only buffers that reach the predictor. ToList copies the
                // selection first because the list is changed inside the loop.
                foreach (var pib in preprocessingImageBuffersList.Where(pib => !tempImages.Values.Contains(pib)).ToList())
                {
                    // Remove processing image buffer not referenced
                    preprocessingImageBuffersList.Remove(pib);
                    pib.Dispose();
                }
                images = tempImages;
            }
            else
            {
                // Without temporary images, the buffers' own images are predicted directly and
                // serve as keys. The finally block does not dispose them, because tempImages stays
                // null.
                images = new();
                foreach (var pib in preprocessingImageBuffersList)
                {
                    images.Add(pib.Image, pib);
                }
            }

            // Check the preprocessed image count
            if (images.Keys.Count == 0)
            {
                // With nothing to predict, no task output is added and the method returns null.
                return null;
            }

            // Linq alternative statement for adding original images 
            if (preprocessingImageBuffers != null && images != null)
            {
                // A caller that passes a list receives a clone of each image to be predicted. Each
                // clone is flagged true in the buffer constructor and gets a new bounding box with
                // the same angle and rectangle, so later changes to the source box do not reach
                // it.
                preprocessingImageBuffers.AddRange(images.Where(kv => kv.Key != null).Select(kv =>
                {
                    ProcessingImageBuffer i = new(kv.Key.Clone(), true)
                    {
                        BoundingBox = new BoundingBox() { Angle = kv.Value.BoundingBox.Angle, Rect = kv.Value.BoundingBox.Rect }
                    };
                    return i;
                }));
            }

            // Predicting
            List<IImagePredictorOutput>? predictedOutputs = null;
            try
            {
                // Profile(Prediction)
                id = Profiler.GenerateID("Prediction", Name);
                Profiler.Start(id);

                LogManager.Logger.Debug($"Prediction start ({originalImage?.Id}).");

                // Check the training channel number
                if (this.Predictor!.Type != ImagePredictorType.AnomalyDetector
                    && TrainingChannel != null)
                {
                    // Anomaly detectors are exempt from this check. For any other predictor, a
                    // single image whose channel count differs from TrainingChannel aborts the
                    // whole call before any prediction runs.
                    if (images!.Keys.Any(i => i.ChannelNum != TrainingChannel))
                        throw new BelsarelException(BelsarelExceptionType.Image_DifferentChannelNumberWithTraining);
                }

                // Classify the images by their size
                var imageListBySize = new Dictionary<Size, IList<IImage>>();
                var imageList = images!.Keys.ToList();
                for (int i = 0; i < imageList.Count; i++)
                {
                    var img = imageList[i];
                    // FirstOrDefault on Size keys yields Size(0,0) when no key matches, and the
                    // positive-size check below reads that as no match. For example, images of
                    // 64x64, 128x64 and 64x64 form two groups: the first and third images in one,
                    // the second in the other.
                    var targetSize = imageListBySize.Keys.FirstOrDefault(s => s.Width == img.Width && s.Height == img.Height);
                    if (targetSize.Height > 0 && targetSize.Width > 0)
                    {
                        imageListBySize[targetSize].Add(img);
                    }
                    else
                    {
                        // If the size is not found, create a new one
                        imageListBySize.Add(new Size(img.Width, img.Height), new List<IImage> { img });
                    }
                }

                // Profile(Prediction - GPU memory usage)
                Func<(string profileName, double mb)>? gpuMemUsageFunc = null;
                // The GPU memory probe is created before predicting and read afterwards, and only
                // when optional profiling is enabled.
                if (Profiler.IsValidOptional)
                {
                    gpuMemUsageFunc = this.Predictor!.ProfileGpuMemoryUsage();
                }

                // Predicting
                predictedOutputs = new();
                // One Predict call runs per size group, in the order sizes were first seen. All
                // outputs are gathered in one list, so a failure in a later group still lets the
                // catch dispose the outputs of earlier groups.
                foreach (var imgs in imageListBySize.Values)
                {
                    // all the images have the same size
                    var img = imgs.FirstOrDefault();
                    if (img != null)
                    {
                        LogManager.Logger.Information($"Predicting ({Name}) - Width:{img.Width}, Height:{img.Height}," +
                            $" Channel:{img.ChannelNum} ({originalImage?.Id}).");
                    }

                    // Predict
                    IList<IImagePredictorOutput> outputsPerSize = Predictor!.Predict((IReadOnlyList<IImage>)imgs);

                    // Store the predicted output
                    predictedOutputs.AddRange(outputsPerSize);
                }
                LogManager.Logger.Debug($"Prediction end ({originalImage?.Id}).");

                // Profile
                Profiler.End(id);
                if (gpuMemUsageFunc != null)
                {
                    var gpuMemUsage = gpuMemUsageFunc.Invoke();
                    // The memory figure is recorded under a key built from the task name, the
                    // profile name the probe returns and the original image id.
                    Profiler.Optional(Profiler.GenerateID(ProfilerKeys.CudaUsage(Name, gpuMemUsage.profileName), null, originalImage!.Id), gpuMemUsage.mb);
                }

                // Profile(Post task outputs creating)
                var postTaskOutputsTempID = Profiler.GenerateID("Post task outputs creating", Name);
                Profiler.Start(postTaskOutputsTempID);

                // Post the predicted outputs
                foreach (var output in predictedOutputs)
                {
                    // Every lookup into images below relies on the predictor returning, as
                    // InputImage, the same instance it was given. A different instance raises
                    // KeyNotFoundException.
                    LogManager.Logger.Information($"        ROI: {images[output.InputImage].BoundingBox.Rect}");

                    // Post to task output
                    // Segmentation model output
                    if (output is IImageSegmenterOutput segmenterOutput)
                    {
                        // If no task output, create a new one
                        var segTaskOut = taskOutputs.FirstOrDefault(o => o.Name == Name) as SegmentationTaskOutput;
                        // All outputs of this task share one task output: the first output with
                        // this task's name is reused, and one of the expected type, sized to the
                        // original image, is created only when none matches.
                        if (segTaskOut == null)
                        {
                            segTaskOut = new()
                            {
                                Name = Name,
                                ChildTaskNames = Children?.Select(c => c.Name),
                                Width = originalImage!.Width,
                                Height = originalImage!.Height,
                            };
                            taskOutputs.Add(segTaskOut);
                        }

                        // for 1 region
                        SegmentationRegionOutput region = new()
                        {
                            ROI = new BoundingBox()
                            {
                                Angle = images[output.InputImage].BoundingBox.Angle,
                                Rect = images[output.InputImage].BoundingBox.Rect
                            }
                        };

                        // for classes
                        foreach (var scoreMap in segmenterOutput.ScoreMaps)
                        {
                            // The predictor's score map is changed in place below and then wrapped
                            // into the class output.
                            var rectScoreMap = scoreMap.Value;

                            // A non-null ResizeSize, even zero, brings the map back to the size of
                            // the buffer image the predictor was given, before clipping and
                            // masking.
                            if (ResizeSize != null)
                            {
                                rectScoreMap.Resize(images[output.InputImage].Image.Width, images[output.InputImage].Image.Height, ResizeMode.Resize);
                            }

                            // 入力画像（短冊画像）が交差しないように score map を粘着させる
                            if (region.ROI.X < 0
                                || region.ROI.Y < 0
                                || region.ROI.Width + region.ROI.X > originalImage!.Width
                                || region.ROI.Height + region.ROI.Y > originalImage!.Height)
                            {
                                // This runs only when the ROI extends past the original image. The
                                // in-image part is cropped out, the whole map is thresholded at
                                // 1.1, and the saved part is pasted back at the same offset. For
                                // example, ROI X=-10 with Width=50 in an 80-wide image gives
                                // diffX=10 and width=40, keeping map columns 10 to 49; ROI X=60
                                // with Width=40 gives diffX=0 and width=20, keeping columns 0 to
                                // 19.
                                int diffX = 0;
                                int diffY = 0;

                                if (region!.ROI.X < 0)
                                {
                                    diffX = -region.ROI.X;
                                }
                                if (region!.ROI.Y < 0)
                                {
                                    diffY = -region.ROI.Y;
                                }

                                int width = region.ROI.Width - diffX;
                                if (region.ROI.Width + region.ROI.X > originalImage!.Width)
                                {
                                    width = originalImage.Width - region.ROI.X;
                                }
                                int height = region.ROI.Height - diffY;
                                if (region.ROI.Height + region.ROI.Y > originalImage!.Height)
                                {
                                    height = originalImage.Height - region.ROI.Y;
                                }

                                // Width and height are capped at the original image size.
                                if (width > originalImage.Width)
                                {
                                    width = originalImage.Width;
                                }
                                if (height > originalImage.Height)
                                {
                                    height = originalImage.Height;
                                }

                                using IImage overlapped = rectScoreMap.Crop(diffX, diffY, width, height);
                                // The threshold is applied after the crop, so the saved part still
                                // holds the predictor's scores when it is pasted back.
                                rectScoreMap.Threshold(1.1, false);
                                rectScoreMap.PasteImage(overlapped, diffX, diffY);
                            }


                            var maskImage = images[output.InputImage].MaskImage;
                            if (MaskProcessor != null && maskImage != null)
                            {
                                // When there is both a mask processor and a buffer mask, the map
                                // is ANDed with the mask, so scores remain only inside the masked
                                // area.
                                rectScoreMap.BitwiseAnd(maskImage);
                            }

                            // Each class key of the score maps becomes one class output in this
                            // region, and each predicted image becomes one region.
                            SegmentationClassOutput classOutput = new()
                            {
                                ClassName = scoreMap.Key,
                                ScoreMap = new ScoreMap(rectScoreMap)
                            };
                            region.Classes.Add(classOutput);
                        }
                        segTaskOut.Regions.Add(region);
                    }
                    // Classification model output
                    else if (output is IImageClassifierOutput classifierOutput)
                    {
                        // If no task output, create a new one
                        var clsTaskOut = taskOutputs.FirstOrDefault(o => o.Name == Name)
                            as ClassificationTaskOutput;
                        // As with segmentation, an existing output with this name is reused.
                        // Classification outputs carry no image size.
                        if (clsTaskOut == null)
                        {
                            clsTaskOut = new()
                            {
                                Name = Name,
                                ChildTaskNames = Children?.Select(c => c.Name)
                            };
                            taskOutputs.Add(clsTaskOut);
                        }

                        // Create new as one result
                        ClassificationRegionOutput region = new()
                        {
                            ROI = new BoundingBox()
                            {
                                Angle = images[output.InputImage].BoundingBox.Angle,
                                Rect = images[output.InputImage].BoundingBox.Rect
                            }
                        };
                        // Each class score becomes one class entry in the region, with one region
                        // per predicted image.
                        foreach (var score in classifierOutput.Scores)
                        {
                            ClassificationClassOutput classOutput = new() { ClassName = score.Key, Score = score.Value };
                            region.Classes.Add(classOutput);
                        }
                        clsTaskOut.Regions.Add(region);
                    }
                    // Text detection model output
                    else if (output is IImageTextDetectorOutput textDetectorOutput)
                    {
                        // If no task output, create a new one
                        var txtDetTaskOut = taskOutputs.FirstOrDefault(o => o.Name == Name)
                            as TextDetectionTaskOutput;
                        if (txtDetTaskOut == null)
                        {
                            txtDetTaskOut = new()
                            {
                                Name = Name,
                                ChildTaskNames = Children?.Select(c => c.Name)
                            };
                            taskOutputs.Add(txtDetTaskOut);
                        }

                        // Create new as one result
                        TextDetectionRegionOutput region = new()
                        {
                            ROI = images[output.InputImage].BoundingBox.Clone()
                        };

                        // for text items
                        foreach (var item in textDetectorOutput.Items)
                        {
                            // Item rectangles are scaled when ResizeSize is set and not zero, then
                            // mapped through the buffer's bounding box into region coordinates.
                            var itemRect = item.ROI.Rect;
                            if (ResizeSize is not null and not 0)
                            {
                                // Positive ResizeSize scales by that factor and negative by its
                                // reciprocal, for example 2 doubles and -2 halves; zero is no
                                // resize.
                                var magnification = ResizeSize > 0 ? ResizeSize.Value : 1.0 / -ResizeSize.Value;
                                // For example, ResizeSize -2 turns the rectangle 10,20,31,40 into
                                // 5,10,15,20. The int casts truncate, so 15.5 becomes 15.
                                itemRect = new(
                                    (int)(itemRect.X * magnification),
                                    (int)(itemRect.Y * magnification),
                                    (int)(itemRect.Width * magnification),
                                    (int)(itemRect.Height * magnification));
                            }

                            // The mapped rectangle's angle is added to the item's own angle below.
                            var itemRoi = images[output.InputImage].BoundingBox.CreateRotationRectangleBoundingBox(itemRect);

                            ScoredTextBoundingBox scoredBbox = new()
                            {
                                Text = item.Text,
                                OriginalText = item.OriginalText,
                                Rect = itemRoi.Rect,
                                Angle = item.ROI.Angle + itemRoi.Angle,
                                Score = item.Score,
                            };
                            region.Items.Add(scoredBbox);
                        }

                        txtDetTaskOut.Regions.Add(region);
                    }
                    else
                    {
                        // Any other output type stops posting, and the inner catch disposes every
                        // predicted output before rethrowing.
                        throw new NotImplementedException();
                    }

                    // Set the input image to predicted output
                    if (output != null)
                    {
                        // The buffer keeps its prediction, which is how the returned buffers carry
                        // results to the caller.
                        images[output.InputImage].Output = output;

                        if (tempImages != null)
                        {
                            var imgOut = images[output.InputImage].Output as IImagePredictorOutput;
                            if (imgOut != null)
                            {
                                // The temporary image used as the key is disposed in the finally
                                // block, so the output is pointed at the buffer's own image, which
                                // goes back to the caller.
                                imgOut.InputImage = tempImages[output.InputImage].Image;
                            }
                        }
                    }
                }

                Profiler.End(postTaskOutputsTempID);


                // Setting task running time
                // シングルトンタスク以下に複数のタスク結果があっても最後のタスクの時間にしか対応しない
                TaskOutput? targetTaskOut = taskOutputs.FirstOrDefault(o => o.Name == Name) as TaskOutput;
                // Inspection runs only after all outputs are posted. A null Inspector leaves
                // InspectionOutput null.
                if (targetTaskOut != null)
                {
                    // Profile(Inspection)
                    var taskID = Profiler.GenerateID("Inspecting", Name);
                    Profiler.Start(taskID);

                    LogManager.Logger.Debug($"Inspecting start - {Name} ({originalImage?.Id}).");
                    targetTaskOut.InspectionOutput = Inspector?.Evaluate(targetTaskOut);
                    LogManager.Logger.Debug($"Inspecting end - {Name} ({originalImage?.Id}).");

                    Profiler.End(taskID);

                    // The end time is read after inspection, so the span covers the call up to
                    // this point.
                    targetTaskOut.StartTime = startTime;
                    targetTaskOut.EndTime = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("Prediction failure", ex);
                // Every output predicted so far is disposed, including those already attached to
                // buffers, and the exception then reaches the outer catch.
                if (predictedOutputs != null)
                {
                    foreach (var output in predictedOutputs)
                    {
                        output.Dispose();
                    }
                }
                throw;
            }

            LogManager.Logger.Debug("Task end");

            // The caller owns the returned buffers; buffers pruned earlier have already been
            // disposed.
            return preprocessingImageBuffersList;
        }
        catch (Exception ex)
        {
            LogManager.Logger.Error("Prediction failure", ex);
            // On any failure, including one rethrown from prediction, every buffer in the list is
            // disposed before rethrowing, so the caller gets nothing back to clean up.
            if (preprocessingImageBuffersList != null)
            {
                foreach (var imgBuf in preprocessingImageBuffersList)
                {
                    imgBuf.Dispose();
                }
            }
            throw;
        }
        finally
        {
            // Runs on success, on failure and on the early null return. Only the temporary images
            // used as keys are disposed, never the buffers or their images.
            if (tempImages != null)
            {
                foreach (var image in tempImages)
                {
                    image.Key.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Predicts a dummy image synchronously.
    /// </summary>
    /// <param name="imageChannelNum">Image channel number.</param>
    public override void Warmup(int imageChannelNum)
    {
        // PredictableSize(1) rounds one pixel up to the smallest side the calculator accepts.
        int size = PredictableSize(1);
        if (IsGrayscale)
            imageChannelNum = 1;
        // The side is multiplied by the absolute value of ResizeSize, so 2 and -2 both double it;
        // for example, a 32-pixel side becomes 64.
        if (ResizeSize is not null and not 0)
        {
            if (ResizeSize > 0)
                size *= ResizeSize.Value;
            else
                size *= -ResizeSize.Value;
        }
        using IImage image = new OpenCvImage(size, size, TrainingChannel ?? imageChannelNum);
        // TrainingChannel overrides the channel count. With no predictor the warm-up does nothing,
        // and the dummy image is disposed after the call.
        Predictor?.Predict(new[] { image });
    }

    /// <summary>
    /// 指定のサイズを予測可能な大きさに調整する。
    /// </summary>
    /// <param name="originalSize">画像のサイズ。</param>
    /// <param name="taskType">予測タスクの種類。</param>
    /// <param name="carryUp">切り上げる場合は true。</param>
    /// <returns>予測可能な一辺のサイズ。</returns>
    public static int PredictableSize(int originalSize, TaskType? taskType, bool carryUp = true)
    {
        ImageSizeCalculater sc = new();
        // With a task type, BaseSize is assigned even when ToBaseSize returns null; without one,
        // the calculator keeps its own default base size.
        if (taskType != null)
            sc.BaseSize = ToBaseSize(taskType.Value);
        return sc.AdjustSize(originalSize, carryUp);
    }

    /// <summary>
    /// 指定のサイズを予測可能な倍数に調整する。
    /// </summary>
    /// <param name="originalSize">画像のサイズ。</param>
    /// <param name="carryUp">切り上げる場合は true。</param>
    /// <returns>予測可能な一辺のサイズ。</returns>
    public static int PredictableSize(int originalSize, bool carryUp = true)
    {
        return PredictableSize(originalSize, null, carryUp);
    }

    /// <summary>
    /// 画像が縦横比に関係なく予測可能な大きさへ画像の大きさを調整する。
    /// スケールされた画像が元画像を含むように背景を拡張する。
    /// </summary>
    /// <param name="image">調整前の画像。</param>
    /// <param name="taskType">予測タスクの種類。</param>
    /// <returns>大きさを調整した画像、画像が変わらない場合は null。</returns>
    /// <exception cref="ArgumentNullException">
    /// <paramref name="image"/> が <see langword="null"/>。
    /// </exception>
    public static IImage? ConvertPredictableImage(IImage image, TaskType taskType)
    {
        if (image == null)
            throw new ArgumentNullException(nameof(image));

        // AdjustImage returns null when no change is needed, and that null is passed through.
        // Otherwise only the key, the adjusted image, is returned and the value part is dropped.
        var scaledResult = new ImageSizeCalculater()
        { BaseSize = ToBaseSize(taskType) }.AdjustImage(image);

        if (scaledResult == null)
            return null;

        // 大きさを調整した結果
        return scaledResult.Value.Key;
    }

    /// <summary>
    /// 予測タイプから調整サイズを返す。
    /// </summary>
    private static int? ToBaseSize(TaskType type)
    {
        // Only anomaly detection has a size coefficient. Classification, segmentation and every
        // other type return null.
        return type switch
        {
            TaskType.Classification => null,
            TaskType.Segmentation => null,
            TaskType.AnomalyDetection => PythonImageAnomalyDetector.PredictabImageSizeCoefficient,
            _ => null,
        };
    }

    #endregion


    #region IDisposable Members

    protected override void Dispose(bool disposing)
    {
        if (DisposedValue)
            return;

        // Managed resources are released only on a disposing call. The flag is set before the base
        // class disposes its own resources.
        if (disposing)
        {
            // Dispose managed objects.
            Predictor?.Dispose();
            Predictor = null;
            _tempPreprocessing?.Dispose();
            _tempPreprocessing = null;
        }

        DisposedValue = true;
        base.Dispose(disposing);
    }

    #endregion
}
