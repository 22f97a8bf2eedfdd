/*
 * Runs one comparison stage of the image pipeline. Process first preprocesses the input with the
 * base task's mask and crop processors and copies the resulting buffers into the caller's list
 * when one is given. It then sends clones of every buffer that has an image through
 * ComparisonDataList. Each comparison box comes back onto the matching preprocessed buffer as its
 * Output, enabled patches are added as regions to this task's ROIComparisonTaskOutput, and the
 * Inspector evaluates that output. Release disposes the comparison data list after the base
 * resources.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Diagnosis;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.Comparison;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI;
using Belsarel.VI.Core.Prediction.Image.Inspection;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;

namespace Belsarel.VI.Core.Prediction.Image
{
    /// <summary>
    /// 比較処理タスク
    /// </summary>
    [Serializable]
    [DataContract]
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
    [KnownType(typeof(ComparisonDataList))]
    [KnownType(typeof(ROIComparisonDataList))]
    public class ComparisonTask : ImageProcessingTask
    {
        /// <summary>
        /// 比較データリスト
        /// </summary>
        [DataMember(Name = "comparisonDataList")]
        public IComparisonDataList ComparisonDataList { get; set; }

        /// <summary>
        /// インスタンスを初期化する。
        /// </summary>
        public ComparisonTask(IComparisonDataList comparisonDataList, IMaskProcessor maskProcessor, ICropProcessor cropProcessor, string fixedMaskImageFilePath, string name, ITaskInspector taskInspector)
            : base(maskProcessor, cropProcessor, fixedMaskImageFilePath, name)
        {
            // Inspector is a base-class member; it may be null, in which case Process leaves
            // InspectionOutput null.
            ComparisonDataList = comparisonDataList;
            Inspector = taskInspector;
        }

        /// <summary>
        /// 処理を行う。
        /// </summary>
        public override IList<ProcessingImageBuffer> Process(IImage originalImage, IReadOnlyList<ProcessingImageBuffer> imageBuffers, IList<ITaskOutput> taskOutputs, List<ProcessingImageBuffer> preprocessingImageBuffers = null)
        {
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

            // Taken before preprocessing, so the StartTime written later covers the whole run, not
            // just the comparison.
            var start = DateTime.Now;
            List<ProcessingImageBuffer> preprocessingImageBufferList = null;
            try
            {
                // Each stage gets its own profiler key built from the stage label and this task's
                // Name, so timings of tasks with different names stay apart.
                var key = Profiler.GenerateID("Comparison Task - Preprocessing", Name);
                Profiler.Start(key);

                LogManager.Logger.Debug($"Start Comparison Task Preprocessing {originalImage?.Id}");
                var preprocessor = new Preprocessor(MaskProcessor, CropProcessor);
                preprocessingImageBufferList = preprocessor.PreprocessImage(originalImage, imageBuffers);
                if (preprocessingImageBuffers != null
                    && preprocessingImageBufferList != null)
                {
                    // The caller receives independent copies: each image is cloned and each box is
                    // rebuilt from its Angle and Rect. Later changes to the returned buffers, such
                    // as setting Output, do not reach these copies, and null entries are skipped.
                    preprocessingImageBuffers.AddRange(preprocessingImageBufferList
                        .Where(a => a != null)
                        .Select(a => new ProcessingImageBuffer(a.Image?.Clone(), true)
                        {
                            BoundingBox = new BoundingBox()
                            {
                                Angle = a.BoundingBox.Angle,
                                Rect = a.BoundingBox.Rect
                            }
                        }));
                }
                LogManager.Logger.Debug($"End Comparison Task Preprocessing {originalImage?.Id}");
                Profiler.End(key);

                LogManager.Logger.Debug($"Finish Comparison Task Preprocessing {originalImage?.Id}");
                // A null preprocessing result ends the task with a null return; no task output is
                // created.
                if (preprocessingImageBufferList == null)
                {
                    return null;
                }

                // Buffers are keyed by BoundingBox, so two buffers with equal boxes make
                // ToDictionary throw ArgumentException. That exception is caught below and the
                // buffers are disposed.
                var preprocessingImageBufferDictionary = preprocessingImageBufferList.ToDictionary(a => a.BoundingBox);
                // An empty preprocessing result also returns null, so there is nothing to dispose.
                if (!preprocessingImageBufferDictionary.Keys.Any())
                {
                    return null;
                }

                ComparisonImageBoundingBoxList comparisonImageInfoList = null;
                IComparisonOutputData comparisonOutputData = null;
                try
                {
                    key = Profiler.GenerateID("Comparison Task - Comparing", Name);
                    Profiler.Start(key);
                    LogManager.Logger.Debug($"Start Comparison Task Comparing {originalImage?.Id}");
                    // Only the first comparison data's type is logged. An empty ComparisonDatas
                    // makes First throw InvalidOperationException.
                    var comparisonTypeString = ComparisonDataList.ComparisonDatas.First().ComparisonType.ToString();
                    LogManager.Logger.Information($"COMPARISON TASK {Name} COMPARISON TYPE {comparisonTypeString} {originalImage?.Id}");
                    // Buffers without an image are left out of the comparison and so never receive
                    // an Output.
                    var targetImageBufferList = preprocessingImageBufferList.Where(a => a.Image != null).ToList();
                    // The using block disposes the list when comparison and result mapping finish,
                    // or when they throw. This includes the NotSupportedException path.
                    using (comparisonImageInfoList = new ComparisonImageBoundingBoxList())
                    {
                        foreach (var image in targetImageBufferList)
                        {
                            // Each entry holds its own clone, so what the comparison receives is
                            // separate from the images kept in the preprocessed buffers.
                            comparisonImageInfoList.Add(new ComparisonImageBoundingBox(image.BoundingBox, image.Image.Clone()));
                        }

                        var comparisonInputData = ComparisonDataList.CreateInputData(comparisonImageInfoList);
                        comparisonOutputData = ComparisonDataList.Process(comparisonInputData);
                        LogManager.Logger.Debug($"End Comparison Task Comparing {originalImage?.Id}");
                        Profiler.End(key);

                        key = Profiler.GenerateID("Comparison Task - Result", Name);
                        Profiler.Start(key);
                        // ROIComparisonOutputDataTemp is the only output type handled. Any other
                        // result, including null, reaches the NotSupportedException in the else
                        // branch.
                        var roiComparisonOutputDataTemp = comparisonOutputData as ROIComparisonOutputDataTemp;
                        if (roiComparisonOutputDataTemp != null)
                        {
                            // 出力されたROI比較結果を登録する。
                            var roiComparisonTaskOutput = taskOutputs.FirstOrDefault(a => a.Name == Name) as ROIComparisonTaskOutput;
                            // An existing output with this Name is reused only if it is an
                            // ROIComparisonTaskOutput. Otherwise a new one is added, sized to the
                            // original image and listing child task names.
                            if (roiComparisonTaskOutput == null)
                            {
                                roiComparisonTaskOutput = new ROIComparisonTaskOutput()
                                {
                                    Name = Name,
                                    ChildTaskNames = Children?.Select(a => a.Name),
                                    Width = originalImage.Width,
                                    Height = originalImage.Height,
                                };
                                taskOutputs.Add(roiComparisonTaskOutput);
                            }

                            foreach (var comparisonImageInfo in roiComparisonOutputDataTemp.ComparisonImageBoundingBoxList.ComparisonImageBoundingBoxes)
                            {
                                // The region keeps a clone of the box, not the instance held by
                                // the list that the using block disposes.
                                var roi = comparisonImageInfo.BoundingBox.Clone();
                                var comparisonBoundingBox =
                                    roiComparisonOutputDataTemp.ComparisonImageBoundingBoxList.GetComparisonBoundingBox(roi).ToComparisonBoundingBox();

                                // Only enabled patches become reported regions.
                                if (comparisonImageInfo.IsEnabled)
                                {
                                    var regionOutput = new ROIComparisonRegionOutput()
                                    {
                                        ROI = roi,
                                        ComparisonBoundingBox = comparisonBoundingBox
                                    };
                                    roiComparisonTaskOutput.Regions.Add(regionOutput);
                                }
                                // Every patch, enabled or not, hands its comparison box on to the
                                // child tasks' crop (disabled ones serve inverse extraction).
                                // The lookup uses the original box as the key, so the
                                // comparison output must return the same box instances or
                                // equal keys as the preprocessed buffers, otherwise
                                // KeyNotFoundException is thrown.
                                preprocessingImageBufferDictionary[comparisonImageInfo.BoundingBox].Output =
                                    new ROIComparisonOutputData(comparisonBoundingBox);
                            }

                            // The result-stage profiler key is closed only here, in the supported
                            // branch.
                            Profiler.End(key);
                        }
                        else
                        {
                            throw new NotSupportedException();
                        }
                    }

                    // Inspection runs on the first task output carrying this Name. If none is a
                    // TaskOutput, no inspection is run and no times are set.
                    var result = taskOutputs.FirstOrDefault(a => a.Name == Name) as TaskOutput;
                    if (result != null)
                    {
                        var outputKey = Profiler.GenerateID("Comparison Task - Inspection", Name);
                        Profiler.Start(outputKey);
                        LogManager.Logger.Debug($"Start Comparison Task - Inspection {Name} {originalImage?.Id}");
                        result.InspectionOutput = Inspector?.Evaluate(result);
                        LogManager.Logger.Debug($"End Comparison Task - Inspection {Name} {originalImage?.Id}");
                        Profiler.End(outputKey);

                        result.StartTime = start;
                        result.EndTime = DateTime.Now;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Logger.Error($"Fail to execute ComparisonTask.Process().", ex, false);
                    // On failure the comparison output is disposed before the exception is
                    // rethrown. The outer catch then logs it again and disposes the preprocessed
                    // buffers.
                    comparisonOutputData?.Dispose();
                    throw;
                }

                LogManager.Logger.Debug($"Finish Comparison Task Process");
                // The preprocessed buffers, now carrying comparison Outputs, are returned to the
                // caller.
                return preprocessingImageBufferList;
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error($"Fail to execute ComparisonTask.Process().", ex, false);
                // Any failure after preprocessing disposes every preprocessed buffer before the
                // exception propagates. The copies already added to the caller's list are not part
                // of this loop.
                if (preprocessingImageBufferList != null)
                {
                    foreach (var item in preprocessingImageBufferList)
                    {
                        item.Dispose();
                    }
                }

                throw;
            }
        }

        /// <summary>
        /// ウォームアップを行う。
        /// </summary>
        public override void Warmup(int imageChannelNum)
        {
        }

        #region IDisposable Support

        /// <summary>
        /// リソースを開放する。
        /// </summary>
        protected override void Release()
        {
            // Base resources are released first. Setting ComparisonDataList to null makes a
            // repeated Release skip the second dispose through the null-conditional call.
            base.Release();

            ComparisonDataList?.Dispose();
            ComparisonDataList = null;
        }
        #endregion

    }
}
