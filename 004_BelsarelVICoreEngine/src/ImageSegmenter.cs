using System;
using System.Runtime.InteropServices;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Diagnosis;
using Belsarel.VI.Core.Logging;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Globalization;
using System.Drawing;
using System.Threading.Tasks;
using System.Threading;
#if NET6_0_OR_GREATER
using System.Runtime.Serialization;
#else
using System.Runtime.Serialization;
#endif

namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 图像分割器抽象类。
    /// </summary>
    [Serializable]
    [DataContract]
    public abstract class ImageSegmenter : ImagePredictor, IImageSegmenter, IDisposable
    {
        /// <summary>
        /// 初始化静态成员的 <see cref="ImageSegmenter"/> 类的新实例。
        /// </summary>
        static ImageSegmenter()
        {
            DllDirectoryInitializer.Initialize();
        }

        /// <summary>
        /// 获取分割器原生对象。
        /// </summary>
        protected nint NativeSegmenter { get; set; } = IntPtr.Zero;

        /// <summary>
        /// 可预测尺寸。
        /// </summary>
        public static int? PredictableSize { get; set; } = null;

        /// <summary>
        /// 输出分类名。
        /// </summary>
        [DataMember(Name = "outputClassNames")]
        private List<string> _OutputClassNames = null;

        /// <summary>
        /// 输出分类名。
        /// </summary>
        public IReadOnlyList<string> OutputClassNames
        {
            get => _OutputClassNames;
            set => _OutputClassNames = value != null ? [.. value] : null;
        }

        /// <summary>
        /// 初始化 <see cref="ImageSegmenter"/> 类的新实例。
        /// </summary>
        public ImageSegmenter() : base(ImagePredictorType.Segmentation)
        {
            
        }

        /// <summary>
        /// 执行图像分割。
        /// </summary>
        /// <param name="images">图像。</param>
        public override IList<IImagePredictorOutput> Predict(IReadOnlyList<IImage> images)
        {
            if (NativeSegmenter == IntPtr.Zero)
            {
                throw new InvalidOperationException(ErrorStrings.NativeSegmenterIsDisposed);
            }

            // 检查图像。
            if (images == null)
            {
                throw new ArgumentNullException(nameof(images));
            }
            if (images.Count == 0)
            {
                throw new ArgumentException(ErrorStrings.ImagesIsEmpty);
            }

            List<IImage> copiedImages = [];
            List<IImagePredictorOutput> outputs = [];
            for (int imageIndex = 0; imageIndex < images.Count; imageIndex++)
            {
                // 检查图像。
                if (images[0].Width != images[imageIndex].Width ||
                    images[0].Height != images[imageIndex].Height ||
                    images[0].ChannelNum != images[imageIndex].ChannelNum ||
                    images[0].ElemSize1 != images[imageIndex].ElemSize1)
                {
                    throw new ArgumentException(ErrorStrings.ImageSizeMustBeTheSame);
                }

                // 记录图像。
                copiedImages.Add(images[imageIndex]);

                // 检查预测数量。
                if (copiedImages.Count >= BatchSize || imageIndex == images.Count - 1)
                {
                    try
                    {
                        if (copiedImages.Count > 1)
                        {
                            // 同时预测。

                            // 计时开始，同时输出提示。
                            string profileId = Profiler.GenerateID(Properties.Resources.Profile_BatchPrediction, imageIndex.ToString(CultureInfo.CurrentCulture));
                            Profiler.Start(profileId);

                            // 调用 API。
                            outputs.AddRange(Predict(copiedImages));

                            // 计时结束。
                            Profiler.End(profileId);
                        }
                        else
                        {
                            // 单张预测。

                            // 计时开始，同时输出提示。
                            string profileId = Profiler.GenerateID(Properties.Resources.Profile_SinglePrediction, imageIndex.ToString(CultureInfo.CurrentCulture));
                            Profiler.Start(profileId);

                            // 预测大小（亦为切图大小）。
                            var inputSize = GetPredictableSize();
                            // 计算切分图像。
                            int overlapPitch = GetOverlapPitch();
                            var input = copiedImages[0];
                            var splitImages = SplitImage(input, inputSize, overlapPitch);
                            if (splitImages == null)
                            {
                                // 计算原图。
                                outputs.Add(Predict(input));
                            }
                            else
                            {
                                LogManager.Logger.Debug(Properties.Resources.Log_MergingSplitInput, null);

                                // 计算分割图。
                                try
                                {
                                    // 计算结果图。
                                    Dictionary<string, IImage> scoreImgs = [];
                                    scoreImgs.Add(OutputClassNames[0], OpenCvImage.CreateZeroedImage(new Size(input.Width, input.Height), 1));
                                    foreach (var className in OutputClassNames.Skip(1))
                                    {
                                        scoreImgs.Add(className, scoreImgs[OutputClassNames[0]].Clone());
                                    }

                                    // 为保证并行时的稳定性，加互斥锁。
                                    Mutex mutex = new();
                                    try
                                    {
                                        // 并行计算。
                                        Parallel.ForEach(splitImages, new ParallelOptions() { MaxDegreeOfParallelism = 4 }, image =>
                                        {
                                            // 计算单个切分图。
                                            var splitOutput = Predict(image.Key, mutex);
                                            // 粘贴到结果图。
                                            foreach (var className in OutputClassNames)
                                            {
                                                // 从 (0, 0) 开始，粘贴全部 ScoreMap。
                                                PasteSplitScoreMap(scoreImgs[className], splitOutput.ScoreMaps[className], image.Value, overlapPitch);
                                            }
                                            // 释放切图结果。
                                            foreach (var scoreMap in splitOutput.ScoreMaps.Values)
                                            {
                                                scoreMap.Dispose();
                                            }
                                        });
                                    }
                                    finally
                                    {
                                        mutex?.Dispose();
                                    }

                                    // 输出到图像计算输出数据。
                                    ImageSegmenterOutput output = new()
                                    {
                                        InputImage = input,
                                        ScoreMaps = scoreImgs,
                                    };
                                    outputs.Add(output);
                                }
                                finally
                                {
                                    // 释放切图。
                                    foreach (var image in splitImages)
                                    {
                                        image.Key.Dispose();
                                    }
                                }
                                LogManager.Logger.Debug(Properties.Resources.Log_MergingSplitInput_End, null);
                            }

                            // 计时结束。
                            Profiler.End(profileId);
                        }
                    }
                    finally
                    {
                        // 清空。
                        copiedImages.Clear();
                    }
                }
            }
            return outputs;
        }

        /// <summary>
        /// 分割图像。
        /// </summary>
        /// <param name="input">输入图像。</param>
        /// <param name="splitSize">切图大小。大于此大小时就分割图像。</param>
        /// <param name="overlapPitch">重合距离。用于补偿因分割带来的识别问题。重合越多，计算时间越长。建议：(<paramref name="splitSize"/> - 8) / 2。</param>
        /// <returns>分割后图像。</returns>
        private IDictionary<IImage, Rectangle> SplitImage(IImage input, int splitSize, int overlapPitch)
        {
            // 检查图像。
            if (input == null)
            {
                throw new ArgumentNullException(nameof(input));
            }

            int splitPixels = splitSize * splitSize;
            // 判断是否需要分割图像。
            if (input.Width * input.Height <= splitPixels)
            {
                return null;
            }

            // 分割信息队列。键为切图，值为位置。
            Dictionary<IImage, Rectangle> dict = [];

            // 分割图像。
            int minusSplitSize = splitSize, adjustSize = splitSize;
            if (input.Width <= splitSize || input.Height <= splitSize)
            {
                if (input.Width < splitSize)
                {
                    minusSplitSize = input.Width;
                    adjustSize = splitPixels / input.Width;
                }
                else if (input.Height < splitSize)
                {
                    minusSplitSize = splitPixels / input.Height;
                    adjustSize = input.Height;
                }
            }
            int newSize = minusSplitSize - overlapPitch;
            int newHeight = adjustSize - overlapPitch;
            for (int x = 0; x < input.Width; x += newSize)
            {
                for (int y = 0; y < input.Height; y += newHeight)
                {
                    Rectangle rect = new(x, y, minusSplitSize, adjustSize);
                    dict.Add(GetSplitImage(input, rect), rect);
                }
            }
            return dict;
        }

        /// <summary>
        /// 分割图像。
        /// </summary>
        /// <param name="input">输入图像。</param>
        /// <param name="rect">区域。</param>
        /// <returns>分割后图像。</returns>
        private static IImage GetSplitImage(IImage input, Rectangle rect)
        {
            int width = rect.Width, height = rect.Height;
            // 检查是否超出本图。
            if (input.Width < (rect.X + rect.Width))
            {
                width = input.Width - rect.X;
            }
            if (input.Height < (rect.Y + rect.Height))
            {
                height = input.Height - rect.Y;
            }

            // 切图。
            return input.Crop(rect.X, rect.Y, width, height);
        }

        /// <summary>
        /// 获取预测尺寸。
        /// </summary>
        protected virtual int GetPredictableSize()
        {
            return PredictableSize ?? DefaultPredictableSize;
        }

        /// <summary>
        /// 获取重合距离。
        /// </summary>
        protected virtual int GetOverlapPitch()
        {
            return DefaultOverlapPitch;
        }

        /// <summary>
        /// 默认预测尺寸。
        /// </summary>
        private const int DefaultPredictableSize = 8192;
        private const int DefaultOverlapPitch = 48;

        /// <summary>
        /// 预测图像。
        /// </summary>
        /// <param name="image">预测图像。</param>
        /// <param name="mutex">API 调用互斥锁。</param>
        /// <returns>预测结果列表。</returns>
        private ImageSegmenterOutput Predict(IImage image, Mutex mutex = null)
        {
            return Predict([image], mutex)[0];
        }

        /// <summary>
        /// 预测图像。
        /// </summary>
        /// <param name="images">预测图像列表。</param>
        /// <param name="mutex">API 调用互斥锁。</param>
        /// <returns>预测结果列表。</returns>
        private IList<ImageSegmenterOutput> Predict(List<IImage> images, Mutex mutex = null)
        {
            List<ImageSegmenterOutput> outputs = [];

            nint nativeOutput = IntPtr.Zero;
            try
            {
                // 计时开始。
                string profileId = Profiler.GenerateID(Properties.Resources.Profile_ConvertInput);
                Profiler.Start(profileId);

                using ImageBuffer input = new(images);

                // 计时结束。
                Profiler.End(profileId);

                LogManager.Logger.Debug(Properties.Resources.Log_CallingNativeAPI, null);

                // 互斥锁等待输入。
                mutex?.WaitOne();

                // 调用 API。
                try
                {
                    // 计时开始。
                    string profileId4 = Profiler.GenerateID(Properties.Resources.Profile_CallingNativeAPI);
                    Profiler.Start(profileId4);

                    nativeOutput = NativeSegmenterApi.ImageSegmenter_Predict(
                        this.NativeSegmenter,
                        input.DataPointer,
                        input.BitDepth / 8,
                        input.Height,
                        input.Width,
                        input.Channels,
                        images.Count);

                    // 计时结束。
                    Profiler.End(profileId4);
                }
                finally
                {
                    // 互斥锁释放输入输出。
                    mutex?.ReleaseMutex();
                }

                LogManager.Logger.Debug(Properties.Resources.Log_ConvertOutput, null);
                for (int imageIndex = 0; imageIndex < images.Count; imageIndex++)
                {
                    // 转换每个 ScoreMap。
                    Dictionary<string, IImage> scoreMaps = [];
                    try
                    {
                        for (int scoreMapIndex = 0; scoreMapIndex < this.OutputClassNames.Count; scoreMapIndex++)
                        {
                            nint scoreMapData = NativeSegmenterApi.ImageSegmentationOutput_ScoreMap(nativeOutput, imageIndex, scoreMapIndex);

                            IImage scoreMap = null;
                            IImage tmp = null;
                            try
                            {
                                scoreMap = new OpenCvImage(scoreMapData, 1, input.Height, input.Width, input.BitDepth);
                                // 计算图像。
                                tmp = input.CropImage(scoreMap);
                                if (tmp != null)
                                {
                                    // 替换计算出的新图像。
                                    scoreMap?.Dispose();
                                    scoreMap = tmp;
                                    tmp = null;
                                }

                                scoreMaps.Add(OutputClassNames[scoreMapIndex], scoreMap);
                                scoreMap = null;
                            }
                            catch (Exception ex)
                            {
                                LogManager.Logger.Error(Properties.Resources.Log_CallingNativeAPI_Failed, ex, false);
                                throw;
                            }
                            finally
                            {
                                scoreMap?.Dispose();
                                tmp?.Dispose();
                            }
                        }
                    }
                    catch
                    {
                        // 发生错误则将已完成的转换图像释放。
                        foreach (var scoreMap in scoreMaps.Values)
                        {
                            scoreMap.Dispose();
                        }
                        throw;
                    }

                    // 将转换图像关联 Input 以生成输出图像。
                    ImageSegmenterOutput output = new()
                    {
                        InputImage = images[imageIndex],
                        ScoreMaps = scoreMaps
                    };
                    outputs.Add(output);
                }
            }
            finally
            {
                // 回收原生对象。
                if (nativeOutput != IntPtr.Zero)
                {
                    NativeSegmenterApi.ImageSegmentationOutput_Release(nativeOutput);
                }
            }
            return outputs;
        }

        private static class NativeSegmenterApi
        {
            private const string NativeLibraryName = "Belsarel.VI.Core.Engine.Native";

            [DllImport(NativeLibraryName, EntryPoint = "ImageSegmenter_Predict")]
            internal static extern nint ImageSegmenter_Predict(
                nint segmenter,
                nint InputData,
                int ElemSize,
                int Rows,
                int Cols,
                int Channels,
                int BatchSize);

            [DllImport(NativeLibraryName, EntryPoint = "ImageSegmenter_Release")]
            internal static extern void ImageSegmenter_Release(
                nint segmenter);

            [DllImport(NativeLibraryName, EntryPoint = "ImageSegmentationOutput_ScoreMap")]
            internal static extern nint ImageSegmentationOutput_ScoreMap(
                nint output,
                int imageIndex,
                int scoreMapIndex);


            [DllImport(NativeLibraryName, EntryPoint = "ImageSegmentationOutput_Release")]
            internal static extern void ImageSegmentationOutput_Release(
                nint output);
        }

        #region IDisposable 成员

        /// <summary>
        /// 释放托管资源。
        /// </summary>
        /// <param name="disposing">是否释放托管资源。</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (this.NativeSegmenter != IntPtr.Zero)
                {
                    NativeSegmenterApi.ImageSegmenter_Release(this.NativeSegmenter);
                    this.NativeSegmenter = IntPtr.Zero;
                }

                disposedValue = true;
            }
        }

        private bool disposedValue;

        #endregion
    }
}
