/*
 * Runs a native image classifier over batches of equal-sized images and turns its per-image,
 * per-class float scores into ImageClassifierOutput objects keyed by the names in
 * OutputClassNames. A derived class must put a native handle in NativeClassifier before Predict is
 * called; Dispose releases that handle once and zeroes it. ExplainByLime reuses the same batching
 * loop on 25 copies of one image, each keeping a single grid cell of the original, to build a
 * grayscale map of where the chosen class scores high. Each native output batch is released right
 * after its scores are read.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 表示一个图像分类器。
    /// 只有骨架，其实现需要派生类完成。
    /// 为了防止内存泄漏，请确认在结束使用之后，手动使用 <see cref="ImageClassifier.Dispose()"/> 方法释放内存。
    /// </summary>
    [Serializable()]
    [DataContract]
    public abstract class ImageClassifier : ImagePredictor, IImageClassifier
    {
        /// <summary>
        /// Serialized under the name outputClassNames. The list order defines the class index
        /// passed to native GetScore.
        /// </summary>
        [DataMember(Name = "outputClassNames")]
        private List<string>? _OutputClassNames;

        private bool disposedValue;

        /// <summary>
        /// 获取当前算法的所有类目名称，用于对应 <see cref="ImageClassifierOutput"/> 的 <see cref="ImageClassifierOutput.Scores"/> 中的键。
        /// </summary>
        public IReadOnlyList<string> OutputClassNames { get => _OutputClassNames!; set => _OutputClassNames = value?.ToList(); }

        static ImageClassifier()
        {
            DllDirectoryInitializer.Initialize();
        }

        /// <summary>
        /// Zero means not yet set or already released; Predict refuses to run until a derived class
        /// stores a handle here.
        /// </summary>
        protected IntPtr NativeClassifier { get; set; } = IntPtr.Zero;

        public ImageClassifier() : base(ImagePredictorType.Classification)
        {
        }

        /// <summary>
        /// Images are queued and sent in groups of at most BatchSize, flushing when the queue fills
        /// or the last image is reached: 10 images with BatchSize 4 run as 4, 4 and 2. Outputs keep
        /// input order and reference the caller's images.
        /// </summary>
        public override IList<IImagePredictorOutput> Predict(IReadOnlyList<IImage> images)
        {
            if (NativeClassifier == IntPtr.Zero) throw new InvalidOperationException("图像分类器尚未初始化，请先调用 Initialize 方法。");
            if (images == null) throw new ArgumentNullException(nameof(images));
            if (images.Count == 0) throw new ArgumentException("图像序列大小不能为 0.");
            List<IImage> inputs = [];
            List<IImagePredictorOutput> outputs = [];
            for (int i = 0; i < images.Count; i++)
            {
                // Each image is compared with the first, so a mismatch at a later index throws
                // after earlier batches have already run, and their outputs are not returned.
                if (images[0].Width != images[i].Width
                    || images[0].Height != images[i].Height
                    || images[0].ChannelNum != images[i].ChannelNum
                    || images[0].ElemSize1 != images[i].ElemSize1)
                {
                    throw new ArgumentException("所有图像的宽度、高度、通道数和像素位数必须相同。");
                }


                inputs.Add(images[i]);
                if (inputs.Count >= this.BatchSize || i == images.Count - 1)
                {
                    IntPtr outputBatch = IntPtr.Zero;
                    try
                    {
                        using ImageBuffer inputData = new(inputs);
                        LogManager.Logger.Debug($"开始运行 C# 图像分类器", null);
                        // One contiguous buffer carries the whole batch with a single width,
                        // height, channel count and bit depth, which is why all images must share
                        // them.
                        outputBatch = NativeImageClassifier.Predict2(NativeClassifier, inputData.DataPointer, inputData.Width, inputData.Height, inputData.Channels, inputData.BitDepth, inputs.Count);
                        LogManager.Logger.Debug($"结束运行 C# 图像分类器", null);
                        for (int j = 0; j < inputs.Count; j++)
                        {
                            Dictionary<string, double> scores = [];
                            // Reads class indices 0 to Count-1 and stores each score under the
                            // matching name; a repeated class name makes Dictionary.Add throw.
                            for (int k = 0; k < OutputClassNames.Count; k++)
                            {
                                // GetScore returns a float, widened to double here.
                                double score = NativeImageClassifier.GetScore(outputBatch, j, k);
                                scores.Add(OutputClassNames[k], score);
                            }
                            ImageClassifierOutput output = new()
                            {
                                InputImage = inputs[j],
                                Scores = scores
                            };
                            outputs.Add(output);
                        }
                    }
                    finally
                    {
                        // Runs even when reading scores throws, so the native batch is always
                        // freed; clearing inputs lets the next batch start empty.
                        if (outputBatch != IntPtr.Zero)
                            NativeImageClassifier.ReleaseOutput(outputBatch);
                        inputs.Clear();
                    }
                }
            }
            return outputs;
        }

        /// <summary>
        /// Builds an importance map for className. The image is cut into a 5x5 grid and each cell
        /// is pasted alone onto the image's mean image. All 25 copies are classified, and each
        /// cell's className score becomes one pixel of a 5x5 gray image, which is equalized and
        /// resized to the input size. The returned image belongs to the caller; everything else
        /// created here is disposed in finally.
        /// </summary>
        private IImage ExplainByLime(IImage image, string className)
        {
            if (image is null)
                throw new ArgumentNullException(nameof(image));

            // 创建分割后的小图列表
            Dictionary<IImage, Point> processedImagesMap = [];
            //原始图像的黑图
            IImage? blackImage = null;
            //结果的归一化分数的范围
            // 执行分类算法
            List<IImagePredictorOutput> classifierOutputs = [];
            int divideNum = 5;
            try
            {
                // Integer division drops the remainder: a 103x98 image gives 20x19 cells, so the
                // last 3 columns and last 3 rows are never pasted and stay at the mean in every
                // copy.
                Size zoneSize = new Size(image.Width / divideNum, image.Height / divideNum);

                using (IImage meanImage = image.CreateMeanImage())
                {
                    // 切割图像，添加到processedImagesMap中
                    for (int i = 0; i < divideNum; i++)
                        for (int j = 0; j < divideNum; j++)
                        {
                            // i walks columns and j walks rows, so Point(i, j) is the cell's x and
                            // y in the 5x5 map.
                            Rectangle zoneRect = new(zoneSize.Width * i, zoneSize.Height * j, zoneSize.Width, zoneSize.Height);
                            using IImage zoneImage = image.Crop(zoneRect.X, zoneRect.Y, zoneRect.Width, zoneRect.Height);
                            IImage overlayImage = meanImage.Clone();
                            overlayImage.PasteImage(zoneImage, zoneRect.X, zoneRect.Y);
                            processedImagesMap.Add(overlayImage, new Point(i, j));
                        }
                }



                // A dictionary enumerates Keys and Values in matching order, so the i-th
                // classifier output below belongs to the i-th stored Point.
                List<IImage> inputImages = [.. processedImagesMap.Keys];
                List<IImage> inputs = [];
                for (int i = 0; i < inputImages.Count; i++)
                {
                    if (inputImages[0].Width != inputImages[i].Width
                        || inputImages[0].Height != inputImages[i].Height
                        || inputImages[0].ChannelNum != inputImages[i].ChannelNum
                        || inputImages[0].ElemSize1 != inputImages[i].ElemSize1)
                    {
                        throw new ArgumentException("所有图像的宽度、高度、通道数和像素位数必须相同。");
                    }


                    inputs.Add(inputImages[i]);
                    if (inputs.Count >= this.BatchSize || i == inputImages.Count - 1)
                    {
                        IntPtr outputBatch = IntPtr.Zero;
                        try
                        {
                            using ImageBuffer inputData = new(inputs);
                            LogManager.Logger.Debug($"开始运行 C# 图像分类器", null);
                            outputBatch = NativeImageClassifier.Predict2(NativeClassifier, inputData.DataPointer, inputData.Width, inputData.Height, inputData.Channels, inputData.BitDepth, inputs.Count);
                            LogManager.Logger.Debug($"结束运行 C# 图像分类器", null);
                            for (int j = 0; j < inputs.Count; j++)
                            {
                                Dictionary<string, double> scores = [];
                                for (int k = 0; k < OutputClassNames.Count; k++)
                                {
                                    double score = NativeImageClassifier.GetScore(outputBatch, j, k);
                                    scores.Add(OutputClassNames[k], score);
                                }
                                ImageClassifierOutput output = new()
                                {
                                    InputImage = inputs[j],
                                    Scores = scores
                                };
                                classifierOutputs.Add(output);
                            }
                        }
                        finally
                        {
                            if (outputBatch != IntPtr.Zero)
                                NativeImageClassifier.ReleaseOutput(outputBatch);
                            inputs.Clear();
                        }
                    }
                }


                int i2 = 0;
                //创建结果的黑色图像
                blackImage = Data.OpenCv.OpenCvImage.CreateZeroedImage(new Size(divideNum, divideNum), 1);
                // Min-max normalization over the 25 scores for className; a className absent from
                // OutputClassNames throws KeyNotFoundException here.
                double min = classifierOutputs.Min(v => ((ImageClassifierOutput)v).Scores[className]);
                double normScale = (classifierOutputs.Max(v => ((ImageClassifierOutput)v).Scores[className]) - min);
                foreach (var arg in processedImagesMap.Values)
                {
                    // Maps each score into 0..255. With min 0.2, max 0.6 and score 0.5, (0.3 /
                    // 0.4) * 255 = 191.25, which truncates to 191; results below 0 are clamped.
                    if (classifierOutputs[i2] is ImageClassifierOutput output)
                    {
                        // 贴上到Mask图像
                        var value = (int)((output.Scores[className] - min) / normScale * 255);
                        if (value < 0) value = 0;
                        using IImage zoneImage = Data.OpenCv.OpenCvImage.CreateGrayRectangle(1, 1, value);
                        blackImage.PasteImage(zoneImage, arg.X, arg.Y);
                    }
                    i2++;
                }

                // 对最终的Mask图像进行直方图均衡化处理
                IImage resultImage = blackImage.CreateEqualizeHistGrayImage();
                // 将最终的Mask图像大小调整为原始图像大小
                resultImage.Resize(image.Width, image.Height, ResizeMode.LinearInterpolation);

                return resultImage;

            }
            finally
            {
                // Disposes the overlays, the classifier outputs and the 5x5 map even when
                // classification throws; the returned image is not among them.
                if (processedImagesMap is not null)
                    foreach (var arg in processedImagesMap.Keys)
                    {
                        arg?.Dispose();
                    }
                if (classifierOutputs is not null)
                {
                    foreach (var arg in classifierOutputs)
                    {
                        arg.Dispose();
                    }
                }

                blackImage?.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The flag turns repeated calls into no-ops, and zeroing the handle makes a later
            // Predict throw InvalidOperationException.
            if (!disposedValue)
            {
                if (NativeClassifier != IntPtr.Zero)
                {
                    NativeImageClassifier.Release(NativeClassifier);
                    NativeClassifier = IntPtr.Zero;
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Predict2 returns a batch output handle that must be passed to ReleaseOutput; Release
        /// frees the classifier handle itself.
        /// </summary>
        private static class NativeImageClassifier
        {
            [DllImport("Belsarel.VI.Core.Engine.Native", EntryPoint = "ImageClassifier_Predict")]
            internal static extern IntPtr Predict2(IntPtr classifier, IntPtr data, int width, int height, int channels, int bitDepth, int count);

            [DllImport("Belsarel.VI.Core.Engine.Native", EntryPoint = "ImageClassifier_Release")]
            internal static extern void Release(IntPtr classifier);

            [DllImport("Belsarel.VI.Core.Engine.Native", EntryPoint = "ImageClassificationOutput_Score")]
            internal static extern float GetScore(IntPtr output, int imageIndex, int classIndex);

            [DllImport("Belsarel.VI.Core.Engine.Native", EntryPoint = "ImageClassificationOutput_Release")]
            internal static extern void ReleaseOutput(IntPtr output);
        }
    }
}
