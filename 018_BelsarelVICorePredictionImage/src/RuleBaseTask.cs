/*
 * Runs one rule-based image step of a pipeline. The inherited mask and crop processors first
 * preprocess the image, and each resulting buffer becomes an input to the configured rule-base
 * data list. Each result is then turned into a region of one task output per task name in the
 * shared taskOutputs list, and is also attached to, or replaces, its source buffer. When the data
 * list is an alignment list, both the constructor and Initialize rebuild its alignment processing
 * objects: the constructor uses the bare template file names, and Initialize uses paths resolved
 * next to the runtime file. After all results are converted, the inspector evaluates the task
 * output. On failure the code logs, disposes the results and buffers it holds, and rethrows.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Diagnosis;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.Inspection;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader.Decoder;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;
using Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image
{
    /// <summary>
    ///     規則ベースタスクを表すクラス
    /// </summary>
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
    [DataContract]
    [KnownType(typeof(RuleBaseDataList))]
    [KnownType(typeof(ImageProcessingDataList))]
    [KnownType(typeof(ScoreMapProcessingDataList))]
    [KnownType(typeof(ShapeExtractionDataList))]
    [KnownType(typeof(AlignmentDataList))]
    [KnownType(typeof(LuminanceClassificationDataList))]
    [KnownType(typeof(ImageTransformationDataList))]
    [KnownType(typeof(BarcodeReaderDataList))]
    [Serializable]
    public class RuleBaseTask : ImageProcessingTask
    {
        #region Public 定数

        /// <summary>
        ///     アラインメントテンプレート画像のファイル名の接尾辞
        /// </summary>
        [IgnoreDataMember]
        public const string AlignmentTemplateImageFileNameSuffix = "AlignmentTemplateImage.png";

        /// <summary>
        ///     アラインメントテンプレートマスク画像のファイル名の接尾辞
        /// </summary>
        [IgnoreDataMember]
        public const string AlignmentTemplateMaskImageFileNameSuffix = "AlignmentTemplateMaskImage.png";

        #endregion Public 定数

        #region Public プロパティ

        /// <summary>
        ///     規則ベースデータのリストを設定または取得します。
        /// </summary>
        [DataMember(Name = "ruleBaseDataList")]
        public IRuleBaseDataList RuleBaseDataList { get; set; }

        /// <summary>
        ///     アラインメントテンプレート画像のファイル名を設定または取得します。
        /// </summary>
        [DataMember(Name = "alignmentTemplateImageFileName")]
        public string? AlignmentTemplateImageFileName { get; set; }

        /// <summary>
        ///     アラインメントテンプレートマスク画像のファイル名を設定または取得します。
        /// </summary>
        [DataMember(Name = "alignmentTemplateMaskImageFileName")]
        public string? AlignmentTemplateMaskImageFileName { get; set; }

        #endregion Public プロパティ

        #region Public コンストラクタ

        /// <summary>
        ///     コンストラクタ
        /// </summary>
        /// <param name="ruleBaseDataList">規則ベースデータのリスト</param>
        /// <param name="maskProcessor">マスクプロセッサー</param>
        /// <param name="cropProcessor">切り出しプロセッサー</param>
        /// <param name="fixedMaskImageFilePath">固定マスク画像ファイルパス</param>
        /// <param name="name">名前</param>
        /// <param name="taskInspector">タスク検査器</param>
        /// <param name="alignmentTemplateImageFileName">アラインメントテンプレートのファイル名</param>
        /// <param name="alignmentTemplateMaskImageFileName">アラインメントテンプレートマスクのファイル名</param>
        public RuleBaseTask
        (
            IRuleBaseDataList ruleBaseDataList,
            IMaskProcessor? maskProcessor,
            ICropProcessor? cropProcessor,
            string? fixedMaskImageFilePath,
            string name,
            ITaskInspector taskInspector,
            string? alignmentTemplateImageFileName,
            string? alignmentTemplateMaskImageFileName
        )
            : base(maskProcessor, cropProcessor, fixedMaskImageFilePath, name)
        {
            // The properties are assigned before the alignment rebuild below because the new
            // processing objects take the template file names from these properties, not from the
            // parameters.
            RuleBaseDataList = ruleBaseDataList;
            Inspector = taskInspector;
            AlignmentTemplateImageFileName = alignmentTemplateImageFileName;
            AlignmentTemplateMaskImageFileName = alignmentTemplateMaskImageFileName;

            // Only an alignment data list has its processing objects rebuilt; any other list is
            // kept exactly as passed in.
            if (ruleBaseDataList is not AlignmentDataList alignmentDataList)
            {
                return;
            }

            // Entries that are not AlignmentData are skipped. For the rest, the current processing
            // object is replaced by a new one of the same kind that copies every setting but takes
            // the template image and mask file names from this task.
            foreach (var a in alignmentDataList.RuleBaseDatas)
            {
                if (a is not AlignmentData alignmentData)
                {
                    continue;
                }

                // This switch replaces only AKAZE, ORB and SIFT processings; any other kind keeps
                // the object it arrived with until Initialize runs.
                switch (alignmentData.AlignmentProcessing)
                {
                    // The mask file name is passed even when UseTemplateMaskImage is false; the
                    // flag itself is copied unchanged alongside it.
                    case AKAZEAlignmentProcessing akazeAlignmentProcessing:
                        alignmentData.AlignmentProcessing = new AKAZEAlignmentProcessing
                        (
                            AlignmentTemplateImageFileName,
                            akazeAlignmentProcessing.UseTemplateMaskImage,
                            AlignmentTemplateMaskImageFileName,
                            akazeAlignmentProcessing.MaxMatchPointCount,
                            akazeAlignmentProcessing.IsScaling,
                            akazeAlignmentProcessing.ResizeSize,
                            akazeAlignmentProcessing.DescriptorType,
                            akazeAlignmentProcessing.DescriptorSize,
                            akazeAlignmentProcessing.DescriptorChannels,
                            akazeAlignmentProcessing.Threshold,
                            akazeAlignmentProcessing.NOctaves,
                            akazeAlignmentProcessing.NOctaveLayers,
                            akazeAlignmentProcessing.Diffusivity
                        );
                        break;

                    // ORB settings are copied one by one; only the two template file names differ
                    // from the old object.
                    case ORBAlignmentProcessing orbAlignmentProcessing:
                        alignmentData.AlignmentProcessing = new ORBAlignmentProcessing
                        (
                            AlignmentTemplateImageFileName,
                            orbAlignmentProcessing.UseTemplateMaskImage,
                            AlignmentTemplateMaskImageFileName,
                            orbAlignmentProcessing.MaxMatchPointCount,
                            orbAlignmentProcessing.IsScaling,
                            orbAlignmentProcessing.ResizeSize,
                            orbAlignmentProcessing.NFeatures,
                            orbAlignmentProcessing.ScaleFactor,
                            orbAlignmentProcessing.NLevels,
                            orbAlignmentProcessing.EdgeThreshold,
                            orbAlignmentProcessing.FirstLevel,
                            orbAlignmentProcessing.WtaK,
                            orbAlignmentProcessing.ScoreType,
                            orbAlignmentProcessing.PatchSize,
                            orbAlignmentProcessing.FastThreshold
                        );
                        break;

                    // SIFT settings are copied the same way; the new object takes only the
                    // template names from this task.
                    case SIFTAlignmentProcessing siftAlignmentProcessing:
                        alignmentData.AlignmentProcessing = new SIFTAlignmentProcessing
                        (
                            AlignmentTemplateImageFileName,
                            siftAlignmentProcessing.UseTemplateMaskImage,
                            AlignmentTemplateMaskImageFileName,
                            siftAlignmentProcessing.MaxMatchPointCount,
                            siftAlignmentProcessing.IsScaling,
                            siftAlignmentProcessing.ResizeSize,
                            siftAlignmentProcessing.NFeatures,
                            siftAlignmentProcessing.NOctaveLayers,
                            siftAlignmentProcessing.ContrastThreshold,
                            siftAlignmentProcessing.EdgeThreshold,
                            siftAlignmentProcessing.Sigma
                        );
                        break;
                }
            }
        }

        #endregion Public コンストラクタ

        #region Public メソッド

        /// <summary>
        ///     初期化を行います。
        /// </summary>
        /// <param name="runtimeFilePath">ランタイムファイルパス</param>
        /// <param name="device">デバイス</param>
        /// <param name="pythonPath">パイソンパス</param>
        public override void Initialize(string runtimeFilePath, string device = "", string? pythonPath = null)
        {
            // A null runtime path throws before the try is entered, so neither the alignment
            // rebuild nor the base initialization runs in that case.
            if (runtimeFilePath == null)
            {
                throw new ArgumentNullException(nameof(runtimeFilePath));
            }

            // The try/finally makes the base initialization run on every path, including the early
            // return for a non-alignment list and any exception while rebuilding processings.
            try
            {
                if (RuleBaseDataList is not AlignmentDataList alignmentDataList)
                {
                    return;
                }

                // The template name is resolved against the folder of the runtime file. For
                // example, runtime file C:\models\task.bin and name
                // part_AlignmentTemplateImage.png give C:\models\part_AlignmentTemplateImage.png.
                // If GetDirectoryName returns null, the empty string makes Path.Combine return the
                // bare name. A null file name stays null.
                var alignmentTemplateImageFilePath = AlignmentTemplateImageFileName != null
                    ? Path.Combine(Path.GetDirectoryName(runtimeFilePath) ?? string.Empty, AlignmentTemplateImageFileName)
                    : null;

                // The mask path follows the same rule as the template path, and it is also built
                // from the file name property, not from the processing object.
                var alignmentTemplateMaskImageFilePath = AlignmentTemplateMaskImageFileName != null
                    ? Path.Combine(Path.GetDirectoryName(runtimeFilePath) ?? string.Empty, AlignmentTemplateMaskImageFileName)
                    : null;

                // The paths always come from the file name properties and never from the current
                // processing objects. Calling Initialize again therefore yields the same paths
                // instead of prefixing a directory twice.
                foreach (var a in alignmentDataList.RuleBaseDatas)
                {
                    if (a is not AlignmentData alignmentData)
                    {
                        continue;
                    }

                    // Unlike the constructor, this switch also rebuilds line fitting processings,
                    // which carry only the template paths, the mask flag, a threshold and an
                    // inversion flag.
                    switch (alignmentData.AlignmentProcessing)
                    {
                        case AKAZEAlignmentProcessing akazeAlignmentProcessing:
                            alignmentData.AlignmentProcessing = new AKAZEAlignmentProcessing
                            (
                                alignmentTemplateImageFilePath,
                                akazeAlignmentProcessing.UseTemplateMaskImage,
                                alignmentTemplateMaskImageFilePath,
                                akazeAlignmentProcessing.MaxMatchPointCount,
                                akazeAlignmentProcessing.IsScaling,
                                akazeAlignmentProcessing.ResizeSize,
                                akazeAlignmentProcessing.DescriptorType,
                                akazeAlignmentProcessing.DescriptorSize,
                                akazeAlignmentProcessing.DescriptorChannels,
                                akazeAlignmentProcessing.Threshold,
                                akazeAlignmentProcessing.NOctaves,
                                akazeAlignmentProcessing.NOctaveLayers,
                                akazeAlignmentProcessing.Diffusivity
                            );
                            break;

                        case ORBAlignmentProcessing orbAlignmentProcessing:
                            alignmentData.AlignmentProcessing = new ORBAlignmentProcessing
                            (
                                alignmentTemplateImageFilePath,
                                orbAlignmentProcessing.UseTemplateMaskImage,
                                alignmentTemplateMaskImageFilePath,
                                orbAlignmentProcessing.MaxMatchPointCount,
                                orbAlignmentProcessing.IsScaling,
                                orbAlignmentProcessing.ResizeSize,
                                orbAlignmentProcessing.NFeatures,
                                orbAlignmentProcessing.ScaleFactor,
                                orbAlignmentProcessing.NLevels,
                                orbAlignmentProcessing.EdgeThreshold,
                                orbAlignmentProcessing.FirstLevel,
                                orbAlignmentProcessing.WtaK,
                                orbAlignmentProcessing.ScoreType,
                                orbAlignmentProcessing.PatchSize,
                                orbAlignmentProcessing.FastThreshold
                            );
                            break;

                        case SIFTAlignmentProcessing siftAlignmentProcessing:
                            alignmentData.AlignmentProcessing = new SIFTAlignmentProcessing
                            (
                                alignmentTemplateImageFilePath,
                                siftAlignmentProcessing.UseTemplateMaskImage,
                                alignmentTemplateMaskImageFilePath,
                                siftAlignmentProcessing.MaxMatchPointCount,
                                siftAlignmentProcessing.IsScaling,
                                siftAlignmentProcessing.ResizeSize,
                                siftAlignmentProcessing.NFeatures,
                                siftAlignmentProcessing.NOctaveLayers,
                                siftAlignmentProcessing.ContrastThreshold,
                                siftAlignmentProcessing.EdgeThreshold,
                                siftAlignmentProcessing.Sigma
                            );
                            break;

                        case LineFittingAlignmentProcessing lineFittingAlignmentProcessing:
                            alignmentData.AlignmentProcessing = new LineFittingAlignmentProcessing
                            (
                                alignmentTemplateImageFilePath,
                                lineFittingAlignmentProcessing.UseTemplateMaskImage,
                                alignmentTemplateMaskImageFilePath,
                                lineFittingAlignmentProcessing.Threshold,
                                lineFittingAlignmentProcessing.IsInverse
                            );
                            break;
                    }
                }
            }
            finally
            {
                // Runs last on every path out of the try, after the alignment processings hold
                // full paths.
                base.Initialize(runtimeFilePath, device, pythonPath);
            }
        }

        /// <summary>
        ///     指定された画像を処理します。
        /// </summary>
        /// <param name="originalImage">元の画像。</param>
        /// <param name="imageBuffers">画像バッファのリスト。</param>
        /// <param name="taskOutputs">タスク出力のリスト。</param>
        /// <param name="preprocessingImageBuffers">事前処理画像バッファのリスト。</param>
        /// <returns>処理された画像バッファのリスト。</returns>
        public override IList<ProcessingImageBuffer>? Process
        (
            IImage originalImage,
            IReadOnlyList<ProcessingImageBuffer> imageBuffers,
            IList<ITaskOutput> taskOutputs,
            List<ProcessingImageBuffer>? preprocessingImageBuffers = null
        )
        {
            // The three leading arguments are required. preprocessingImageBuffers is optional and
            // only receives copies when it is given.
            if (originalImage == null)
            {
                throw new ArgumentNullException(nameof(originalImage));
            }

            if (imageBuffers == null)
            {
                throw new ArgumentNullException(nameof(imageBuffers));
            }

            if (taskOutputs == null)
            {
                throw new ArgumentNullException(nameof(taskOutputs));
            }

            // The start time is taken before preprocessing, so the StartTime stored on the task
            // output covers preprocessing, rule processing and inspection.
            var startTime = DateTime.Now;

            // Declared outside the try so that the outer catch can dispose whatever buffers exist
            // when an exception escapes.
            List<ProcessingImageBuffer>? processingImageBuffers = null;

            try
            {
                // The profiler ID is built from the method and task names; Start here and End
                // after preprocessing bracket only the preprocessing step.
                var id1 = Profiler.GenerateID(nameof(Process), Name);

                Profiler.Start(id1);

                LogManager.Logger.Debug($"Rule base task out image ID : {originalImage?.Id}");

                // Full-frame rectangle of the original image, used later to detect score-map
                // regions whose ROI reaches outside the image.
                var imageRect = new Rectangle(0, 0, originalImage.Width, originalImage.Height);

                // A new Preprocessor is built on each call from the inherited mask and crop
                // processors. The buffers it returns are the working list; each buffer used below
                // supplies an image, a bounding box and, optionally, a mask image.
                processingImageBuffers = new Preprocessor
                    (
                        MaskProcessor,
                        CropProcessor
                    )
                    .PreprocessImage
                    (
                        originalImage,
                        imageBuffers
                    );

                // When the caller passes a list, it receives independent copies of each non-null
                // buffer: a cloned image and a new bounding box with the same angle and rect.
                // Later replacement and disposal of the working buffers therefore do not reach it.
                // Masks and outputs are not copied.
                if (preprocessingImageBuffers != null && processingImageBuffers != null)
                {
                    preprocessingImageBuffers.AddRange
                    (
                        processingImageBuffers
                            .Where(a => a is not null)
                            .Select(x => new ProcessingImageBuffer(x.Image.Clone(), true)
                            {
                                BoundingBox = new BoundingBox
                                {
                                    Angle = x.BoundingBox.Angle,
                                    Rect = x.BoundingBox.Rect
                                }
                            })
                    );
                }

                LogManager.Logger.Debug($"Rule base task preprocess complete. original image ID : {originalImage?.Id}");

                Profiler.End(id1);

                LogManager.Logger.Debug($"Rule base task inference start. original image ID : {originalImage?.Id}");

                // A null preprocessing result ends the call with null; no task output is created
                // and the inspector does not run.
                if (processingImageBuffers == null)
                {
                    return null;
                }

                // Maps each buffer's image to its buffer. Every rule-base result reports the image
                // it came from as InputImage, so the result can be matched back to its buffer and
                // bounding box. ToDictionary throws if an image is null or if two buffers share an
                // equal image key.
                var loadedImageDictionary = processingImageBuffers.ToDictionary(a => a.Image);

                // An empty buffer list also returns null, with no task output.
                if (!loadedImageDictionary.Keys.Any())
                {
                    return null;
                }

                // Declared outside the inner try so that its catch can dispose the results
                // produced so far.
                var ruleBaseOutputDatas = (List<IRuleBaseOutputData>?)null;

                try
                {
                    var id2 = Profiler.GenerateID(nameof(RuleBaseDataList.Process), Name);

                    Profiler.Start(id2);

                    LogManager.Logger.Debug($"Rule base data list process start. original image ID : {originalImage?.Id}");

                    var inputDatas = new List<IRuleBaseInputData>();

                    // The rule type is read from the first entry only, and only for logging. If
                    // RuleBaseDatas is empty, First throws InvalidOperationException, which both
                    // catches below log before rethrowing.
                    var ruleBaseTypeString = RuleBaseDataList.RuleBaseDatas.First().RuleBaseType.ToString();

                    LogManager.Logger.Information($"Rule base task - task name : {Name}, rule base type : {ruleBaseTypeString}, original image ID : {originalImage?.Id}");

                    // One input is built for each buffer that has an image, in buffer order. A
                    // buffer without an image yields no input and therefore no result.
                    foreach (var processingImageBuffer in processingImageBuffers)
                    {
                        if (processingImageBuffer.Image != null)
                        {
                            LogManager.Logger.Information($"Rule base task - image width : {processingImageBuffer.Image.Width}, image height : {processingImageBuffer.Image.Height}, image bit depth : {processingImageBuffer.Image.ChannelNum}, original image ID : {originalImage?.Id}");

                            inputDatas.Add(RuleBaseDataList.CreateInputData(processingImageBuffer));
                        }
                    }

                    // Each input is processed on its own, and ToList materializes all results
                    // before any conversion starts, so the catch can dispose them all if a later
                    // step fails. int.MinValue and int.MaxValue are passed as the two bounds.
                    ruleBaseOutputDatas = inputDatas
                        .Select(a => RuleBaseDataList.Process(a, int.MinValue, int.MaxValue))
                        .ToList();

                    LogManager.Logger.Debug($"Rule base data list process complete. original image ID : {originalImage?.Id}");

                    Profiler.End(id2);

                    // This profiler span covers only the conversion of results into task outputs.
                    var id3 = Profiler.GenerateID(nameof(taskOutputs), Name);

                    Profiler.Start(id3);

                    // Results are dispatched on their runtime type. Each case finds, or creates
                    // and appends, the one entry in taskOutputs that carries this task's name and
                    // adds one region to it. Several buffers from one call therefore collect as
                    // regions of the same output.
                    foreach (var ruleBaseOutputData in ruleBaseOutputDatas)
                    {
                        switch (ruleBaseOutputData)
                        {
                            case ImageProcessingOutputData imageProcessingOutputData:
                            {
                                // Looks up the source buffer by the result's input image. The
                                // indexer throws KeyNotFoundException if the result reports an
                                // image that was not a key of the dictionary.
                                var processingImageBuffer = loadedImageDictionary[imageProcessingOutputData.InputImage];

                                // Size and channels are reverted before the mask fill and before
                                // the clone below, so the new buffer receives the reverted image.
                                imageProcessingOutputData.RevertSize();

                                imageProcessingOutputData.RevertChannels();

                                // Masked areas are repainted only when a mask processor with a
                                // color other than None is configured and the buffer has a mask
                                // and is flagged as masked. The inverted mask and the color that
                                // Masker maps from MaskColor are handed to FillMaskImage.
                                if (MaskProcessor is not null && MaskProcessor.MaskColor is not MaskColor.None && processingImageBuffer.MaskImage is not null && processingImageBuffer.IsMasked)
                                {
                                    var maskColor = Masker.GetColor(MaskProcessor.MaskColor);

                                    // The inverted mask is a temporary image; the using
                                    // declaration disposes it when the if block ends, after the
                                    // fill.
                                    using var revertMaskImage = processingImageBuffer.MaskImage.CreateBitwiseNotImage();

                                    imageProcessingOutputData.Image.FillMaskImage(revertMaskImage, maskColor);
                                }

                                // The new buffer takes a clone of the processed image because the
                                // result data is disposed at the end of this case. Output, mask
                                // and bounding box are copied from the source buffer, so the
                                // replacement keeps the same region and mask.
                                var newProcessingImageBuffer = new ProcessingImageBuffer(imageProcessingOutputData.Image.Clone(), true)
                                {
                                    Output = processingImageBuffer.Output?.Clone(),
                                    BoundingBox = new BoundingBox
                                    {
                                        Angle = processingImageBuffer.BoundingBox.Angle,
                                        Rect = processingImageBuffer.BoundingBox.Rect
                                    },
                                    IsMasked = processingImageBuffer.IsMasked,
                                    MaskImage = processingImageBuffer.MaskImage?.Clone()
                                };

                                // The replacement is appended at the end of the working list, so
                                // the buffer order changes. The old buffer is then removed and
                                // disposed, because the returned list no longer holds it.
                                processingImageBuffers.Add(newProcessingImageBuffer);

                                processingImageBuffers.Remove(processingImageBuffer);

                                processingImageBuffer.Dispose();

                                // The as cast yields null when no entry with this name exists. In
                                // that case a plain TaskOutput typed as image processing is
                                // created and appended.
                                var taskOutput = taskOutputs
                                    .FirstOrDefault(a => a.Name == Name) as TaskOutput;

                                if (taskOutput == null)
                                {
                                    taskOutput = new TaskOutput(TaskType.ImageProcessing)
                                    {
                                        Name = Name,
                                        ChildTaskNames = Children?.Select(a => a.Name)
                                    };

                                    taskOutputs.Add(taskOutput);
                                }

                                // Disposed only after its image has been cloned into the
                                // replacement buffer.
                                imageProcessingOutputData.Dispose();
                            }
                            break;

                            case ScoreMapProcessingOutputData scoreMapProcessingOutputData:
                            {
                                // Score maps are reverted in size before they are clipped, masked
                                // and wrapped below.
                                scoreMapProcessingOutputData.RevertSize();

                                // The direct cast throws InvalidCastException if an entry with
                                // this task's name already exists with another type. A missing
                                // entry gives null, and a new segmentation output sized to the
                                // original image is appended.
                                var taskOutput = (SegmentationTaskOutput?)taskOutputs
                                    .FirstOrDefault(a => a.Name == Name);

                                if (taskOutput == null)
                                {
                                    taskOutput = new SegmentationTaskOutput()
                                    {
                                        Name = Name,
                                        ChildTaskNames = Children?.Select(a => a.Name),
                                        Width = originalImage.Width,
                                        Height = originalImage.Height
                                    };

                                    taskOutputs.Add(taskOutput);
                                }

                                // The region's ROI copies the angle and rect of the source
                                // buffer's bounding box; the clipping below compares this rect
                                // with the original image's rectangle.
                                var regionOutput = new SegmentationRegionOutput
                                {
                                    ROI = new BoundingBox()
                                    {
                                        Angle = loadedImageDictionary[scoreMapProcessingOutputData.InputImage].BoundingBox.Angle,
                                        Rect = loadedImageDictionary[scoreMapProcessingOutputData.InputImage].BoundingBox.Rect
                                    }
                                };

                                // Collects one clone of each final score map, keyed by class name,
                                // for the source buffer's output.
                                var scoreMaps = new Dictionary<string, IImage>();

                                // Each entry pairs a class name with its map; the clipping,
                                // masking and wrapping steps run once per class.
                                foreach (var tag in scoreMapProcessingOutputData.ScoreMaps)
                                {
                                    var scoreMap = tag.Value;

                                    // When the ROI is not fully inside the original image, only
                                    // the in-image part of the map keeps its values. For example,
                                    // with a 200x100 image and ROI X 150, Y 20, width 100, height
                                    // 50, both offsets are 0 and width becomes 200 - 150 = 50.
                                    // That 50x50 part is cropped, the map is thresholded at 1.1,
                                    // and the part is pasted back at (0, 0).
                                    if (!imageRect.Contains(regionOutput.ROI.Rect))
                                    {
                                        // A negative ROI origin means the map begins left of or
                                        // above the image, so the copy starts that many pixels in;
                                        // for example, X = -10 gives offsetX 10.
                                        var offsetX = regionOutput.ROI.X < 0 ? -regionOutput.ROI.X : 0;
                                        var offsetY = regionOutput.ROI.Y < 0 ? -regionOutput.ROI.Y : 0;
                                        // When the ROI runs past the right edge, the width is cut
                                        // to the distance from the ROI's X to that edge, and it
                                        // never exceeds the image width. The height follows the
                                        // same rule against the bottom edge.
                                        var width = Math.Min(regionOutput.ROI.Width + regionOutput.ROI.X > originalImage.Width ? originalImage.Width - regionOutput.ROI.X : regionOutput.ROI.Width, originalImage.Width);
                                        var height = Math.Min(regionOutput.ROI.Height + regionOutput.ROI.Y > originalImage.Height ? originalImage.Height - regionOutput.ROI.Y : regionOutput.ROI.Height, originalImage.Height);

                                        // The in-image part is copied before the threshold because
                                        // Threshold is applied to scoreMap itself. The copy is
                                        // disposed when the if block ends, after the paste.
                                        using var scoreMapFiller = scoreMap.Crop(offsetX, offsetY, width, height);

                                        scoreMap.Threshold(1.1, false);

                                        scoreMap.PasteImage(scoreMapFiller, offsetX, offsetY);
                                    }

                                    // When a mask processor is configured, the buffer's mask is
                                    // combined with each map by bitwise AND. Unlike the image
                                    // cases, this step does not check MaskColor or IsMasked.
                                    var maskImage = loadedImageDictionary[scoreMapProcessingOutputData.InputImage].MaskImage;

                                    if (MaskProcessor != null && maskImage != null)
                                    {
                                        scoreMap.BitwiseAnd(maskImage);
                                    }

                                    // The class output pairs the class name with a ScoreMap built
                                    // from the clipped and masked map.
                                    var segmentationClassOutput = new SegmentationClassOutput
                                    {
                                        ClassName = tag.Key,
                                        ScoreMap = new ScoreMap(scoreMap)
                                    };

                                    regionOutput.Classes.Add(segmentationClassOutput);

                                    // The dictionary for the buffer's output receives a clone, not
                                    // the map handed to ScoreMap.
                                    scoreMaps.Add(tag.Key, scoreMap.Clone());
                                }

                                // One region is added per result, after all its classes.
                                taskOutput.Regions.Add(regionOutput);

                                // Replaces the source buffer's Output with the score maps, so
                                // consumers of the returned buffers can read them.
                                loadedImageDictionary[scoreMapProcessingOutputData.InputImage].Output = new ImageSegmenterOutput()
                                {
                                    ScoreMaps = scoreMaps
                                };

                                // Disposed after its maps have been wrapped and cloned.
                                scoreMapProcessingOutputData.Dispose();
                            }
                            break;

                            case ShapeExtractionOutputData shapeExtractionOutputData:
                            {
                                // The same direct-cast rule as for segmentation applies. A missing
                                // entry gives null, and a shape extraction output sized to the
                                // original image is appended.
                                var taskOutput = (ShapeExtractionTaskOutput?)taskOutputs
                                    .FirstOrDefault(a => a.Name == Name);

                                if (taskOutput == null)
                                {
                                    taskOutput = new ShapeExtractionTaskOutput()
                                    {
                                        Name = Name,
                                        ChildTaskNames = Children?.Select(a => a.Name),
                                        Width = originalImage.Width,
                                        Height = originalImage.Height
                                    };

                                    taskOutputs.Add(taskOutput);
                                }

                                // Blobs come from the whole contour list via ToBlobList, while
                                // ContourOutputs keep only the contours flagged as enabled.
                                var regionOutput = new ShapeExtractionRegionOutput
                                {
                                    ROI = new BoundingBox()
                                    {
                                        Angle = loadedImageDictionary[shapeExtractionOutputData.InputImage].BoundingBox.Angle,
                                        Rect = loadedImageDictionary[shapeExtractionOutputData.InputImage].BoundingBox.Rect
                                    },

                                    Blobs = shapeExtractionOutputData.ContourList.ToBlobList(true),

                                    ContourOutputs = shapeExtractionOutputData.ContourList.Contours
                                        .Where(a => a.IsEnabled)
                                        .Select(a => new ContourOutput(a))
                                        .ToList()
                                };

                                taskOutput.Regions.Add(regionOutput);

                                // The result object itself becomes the buffer's output. Unlike the
                                // image, score-map, luminance and transformation cases, it is not
                                // disposed here.
                                loadedImageDictionary[shapeExtractionOutputData.InputImage].Output = shapeExtractionOutputData;
                            }
                            break;

                            case AlignmentOutputData alignmentOutputData:
                            {
                                // A region is recorded only when alignment produced a bounding
                                // box. Without one, this result creates no task output; if no
                                // other result creates one either, the inspection step below is
                                // skipped.
                                if (alignmentOutputData.BoundingBox is not null)
                                {
                                    var taskOutput = (AlignmentTaskOutput?)taskOutputs
                                        .FirstOrDefault(a => a.Name == Name);

                                    if (taskOutput == null)
                                    {
                                        taskOutput = new AlignmentTaskOutput()
                                        {
                                            Name = Name,
                                            ChildTaskNames = Children?.Select(a => a.Name)
                                        };

                                        taskOutputs.Add(taskOutput);
                                    }

                                    // The ROI is a clone of the aligned bounding box, not of the
                                    // source buffer's box.
                                    var regionOutput = new RegionOutput()
                                    {
                                        ROI = alignmentOutputData.BoundingBox.Clone()
                                    };

                                    taskOutput.Regions.Add(regionOutput);
                                }

                                // The result is attached to the buffer whether or not a box was
                                // found.
                                loadedImageDictionary[alignmentOutputData.InputImage].Output = alignmentOutputData;
                            }
                            break;

                            case LuminanceClassificationOutputData luminanceClassificationOutputData:
                            {
                                // The class scores are copied into a new dictionary, so the
                                // buffer's output holds its own dictionary, independent of the
                                // result disposed at the end of this case.
                                var classScoreList = luminanceClassificationOutputData.ClassifierHistogram.ClassNameScoreDictionary
                                    .ToDictionary(a => a.Key, a => a.Value);

                                loadedImageDictionary[luminanceClassificationOutputData.InputImage].Output = new ImageClassifierOutput()
                                {
                                    Scores = classScoreList
                                };

                                var taskOutput = (LuminanceClassificationTaskOutput?)taskOutputs
                                    .FirstOrDefault(a => a.Name == Name);

                                if (taskOutput == null)
                                {
                                    taskOutput = new LuminanceClassificationTaskOutput()
                                    {
                                        Name = Name,
                                        ChildTaskNames = Children?.Select(a => a.Name)
                                    };

                                    taskOutputs.Add(taskOutput);
                                }

                                var regionOutput = new LuminanceClassificationRegionOutput()
                                {
                                    ROI = new BoundingBox()
                                    {
                                        Angle = loadedImageDictionary[luminanceClassificationOutputData.InputImage].BoundingBox.Angle,
                                        Rect = loadedImageDictionary[luminanceClassificationOutputData.InputImage].BoundingBox.Rect
                                    }
                                };

                                // One class output is added per class name, with the same scores
                                // that were copied into the buffer's output above.
                                foreach (var classOutput in luminanceClassificationOutputData.ClassifierHistogram.ClassNameScoreDictionary
                                    .Select(a => new ClassificationClassOutput()
                                    {
                                        ClassName = a.Key,
                                        Score = a.Value
                                    }))
                                {
                                    regionOutput.Classes.Add(classOutput);
                                }

                                foreach (var histogram in luminanceClassificationOutputData.ClassifierHistogram.Histograms)
                                {
                                    // Each histogram is wrapped in a HistogramOutput under its own
                                    // key.
                                    regionOutput.Histograms.Add(histogram.Key, new HistogramOutput(histogram.Value));
                                }

                                taskOutput.Regions.Add(regionOutput);

                                // Disposed after its scores and histograms have been copied out.
                                luminanceClassificationOutputData.Dispose();
                            }
                            break;

                            case ImageTransformationOutputData imageTransformationOutputData:
                            {
                                // These are the same replacement steps as in the image processing
                                // case, except that size and channels are not reverted and the
                                // output is typed as image transformation.
                                var processingImageBuffer = loadedImageDictionary[imageTransformationOutputData.InputImage];

                                if (MaskProcessor is not null && MaskProcessor.MaskColor is not MaskColor.None && processingImageBuffer.MaskImage is not null && processingImageBuffer.IsMasked)
                                {
                                    var maskColor = Masker.GetColor(MaskProcessor.MaskColor);

                                    using var revertMaskImage = processingImageBuffer.MaskImage.CreateBitwiseNotImage();

                                    imageTransformationOutputData.Image.FillMaskImage(revertMaskImage, maskColor);
                                }

                                // The image is cloned because the result data is disposed at the
                                // end of this case; bounding box, mask, flag and output come from
                                // the source buffer.
                                var newProcessingImageBuffer = new ProcessingImageBuffer(imageTransformationOutputData.Image.Clone(), true)
                                {
                                    Output = processingImageBuffer.Output?.Clone(),
                                    BoundingBox = new BoundingBox
                                    {
                                        Angle = processingImageBuffer.BoundingBox.Angle,
                                        Rect = processingImageBuffer.BoundingBox.Rect
                                    },
                                    IsMasked = processingImageBuffer.IsMasked,
                                    MaskImage = processingImageBuffer.MaskImage?.Clone()
                                };

                                // The replacement is appended, and the old buffer is removed and
                                // disposed, exactly as in the image processing case.
                                processingImageBuffers.Add(newProcessingImageBuffer);

                                processingImageBuffers.Remove(processingImageBuffer);

                                processingImageBuffer.Dispose();

                                // A missing entry gives null, and a plain TaskOutput typed as
                                // image transformation is appended.
                                var taskOutput = taskOutputs
                                    .FirstOrDefault(a => a.Name == Name) as TaskOutput;

                                if (taskOutput == null)
                                {
                                    taskOutput = new TaskOutput(TaskType.ImageTransformation)
                                    {
                                        Name = Name,
                                        ChildTaskNames = Children?.Select(a => a.Name)
                                    };

                                    taskOutputs.Add(taskOutput);
                                }

                                // Disposed only after its image has been cloned.
                                imageTransformationOutputData.Dispose();
                            }
                            break;

                            case BarcodeReaderOutputData barcodeReaderOutputData:
                            {
                                // The same direct-cast rule applies. A missing entry gives null,
                                // and a barcode reader output is appended.
                                var taskOutput = (BarcodeReaderTaskOutput?)taskOutputs
                                    .FirstOrDefault(a => a.Name == Name);

                                if (taskOutput == null)
                                {
                                    taskOutput = new BarcodeReaderTaskOutput()
                                    {
                                        Name = Name,
                                        ChildTaskNames = Children?.Select(a => a.Name)
                                    };

                                    taskOutputs.Add(taskOutput);
                                }

                                // The region takes a clone of the source buffer's box as its ROI,
                                // and the same box is also used to shift the decoded item
                                // rectangles below.
                                var boundingBox = loadedImageDictionary[barcodeReaderOutputData.InputImage].BoundingBox;

                                var regionOutput = new BarcodeReaderRegionOutput()
                                {
                                    ROI = boundingBox.Clone()
                                };

                                // Each decoded rectangle is shifted by the box's origin and takes
                                // the box's angle. With the box at (100, 50) and a decode at (10,
                                // 20, 30, 40), the item rect is (110, 70, 30, 40).
                                foreach (var item in barcodeReaderOutputData.BarcodeDecodeOutputs
                                    .Select(a => new TextBoundingBox
                                    {
                                        Text = a.Text,
                                        Rect = new Rectangle(boundingBox.X + a.BoundingBox.X, boundingBox.Y + a.BoundingBox.Y, a.BoundingBox.Width, a.BoundingBox.Height),
                                        Angle = boundingBox.Angle
                                    }))
                                {
                                    regionOutput.Items.Add(item);
                                }

                                taskOutput.Regions.Add(regionOutput);
                            }
                            break;

                            default:
                                // Any result type not handled above aborts processing with
                                // NotSupportedException; the catch below logs it, disposes the
                                // results and rethrows.
                                throw new NotSupportedException();
                        }
                    }

                    Profiler.End(id3);

                    // Inspection runs on the entry named after this task only if it is a
                    // TaskOutput. With no such entry, for example when every alignment result
                    // lacked a box, no inspection output or timing is recorded.
                    var ruleBaseTaskOutput = taskOutputs
                        .FirstOrDefault(a => a.Name == Name) as TaskOutput;

                    if (ruleBaseTaskOutput != null)
                    {
                        var id4 = Profiler.GenerateID("Inspector evaluate", Name);

                        Profiler.Start(id4);

                        LogManager.Logger.Debug($"Inspector evaluate start : Task name : {Name}, original image ID : {originalImage?.Id}");

                        // With a null Inspector, InspectionOutput is set to null. The second
                        // argument is passed as null.
                        ruleBaseTaskOutput.InspectionOutput = Inspector?.Evaluate(ruleBaseTaskOutput, null);

                        LogManager.Logger.Debug($"Inspector evalute complete : Task name : {Name}, original image ID : {originalImage?.Id}", null);

                        Profiler.End(id4);

                        // The end time is taken after inspection, so the span runs from before
                        // preprocessing to after evaluation.
                        ruleBaseTaskOutput.StartTime = startTime; 

                        ruleBaseTaskOutput.EndTime = DateTime.Now;
                    }
                }
                catch (Exception e)
                {
                    // A failure during rule processing or conversion disposes every result in the
                    // materialized list, then rethrows so that the outer catch also logs and
                    // disposes the buffers.
                    LogManager.Logger.Error("Exception in rule base processing", e);

                    if (ruleBaseOutputDatas is not null)
                    {
                        foreach (var data in ruleBaseOutputDatas)
                        {
                            data.Dispose();
                        }
                    }

                    throw;
                }

                LogManager.Logger.Debug("Rule base task inference complete.");

                // On success the working list is returned without being disposed. Replaced buffers
                // sit at its end, and the others keep their preprocessing order.
                return processingImageBuffers;
            }
            catch (Exception e)
            {
                // Errors from preprocessing arrive here directly, and those rethrown by the inner
                // catch are logged a second time. Every buffer still in the working list is
                // disposed, including replacements already added.
                LogManager.Logger.Error("Exception in rule base processing", e);

                if (processingImageBuffers is not null)
                {
                    foreach (var buffer in processingImageBuffers)
                    {
                        buffer.Dispose();
                    }
                }

                throw;
            }
        }

        /// <summary>
        ///     コンテンツをウォームアップします。
        /// </summary>
        /// <param name="imageChannelNum">画像チャンネル数。</param>
        public override void Warmup(int imageChannelNum)
        {

        }

        /// <summary>
        ///     リソースを解放します。
        /// </summary>
        protected override void Release()
        {
            // Base resources are released first. The rule-base list is then disposed and set to
            // null, so a second Release skips it through the null-conditional call.
            base.Release();

            RuleBaseDataList?.Dispose();
            RuleBaseDataList = null;
        }

        #endregion Public メソッド
    }
}
