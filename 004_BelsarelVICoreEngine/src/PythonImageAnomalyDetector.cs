/*
 * Wraps a Python anomaly-detection plugin as an image segmenter that returns one score map per
 * input image. The constructor stores the training image size, channel count, split flag and three
 * model file paths. PrepareInitializeParameters turns these into the JSON that starts the Python
 * service. Before each batch, PrepareImages either letterboxes every image to TrainingImageSize
 * with Pad or cuts it into overlapping tiles of that size. ParseOutputs reverses that step: it
 * crops and rescales each map with CropPad, or stitches the tile maps back into a full-size map in
 * the same tile order. GetTrainableImageSize derives a pixel count from free memory, and
 * GetSplitSize picks a tile size for a given pixel count.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Diagnosis;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Serialization;


namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// The data contract lets the detector be persisted with its training settings. The private
    /// setters below are filled during deserialization, after which the base class's OnDeserialized
    /// hook rewrites the script paths.
    /// </summary>
    [DataContract]
    public class PythonImageAnomalyDetector : PythonImagePredictor, IImageSegmenter
    {
        /// <summary>
        /// Holds the list assigned through OutputClassNames. ParseOutputs requires exactly one
        /// entry and uses it as the key of the single score map it produces per image.
        /// </summary>
        [DataMember(Name = "outputClassNames")]
        private List<string> _OutputClassNames;
        /// <summary>
        /// The setter copies the incoming sequence with ToList, so later changes to the caller's
        /// list do not reach the detector. Assigning null stores null.
        /// </summary>
        public IReadOnlyList<string> OutputClassNames
        {
            get => _OutputClassNames;
            set => _OutputClassNames = value?.ToList();
        }

        /// <summary>
        /// The size the Python side is fed. Any image of another size makes PrepareImages pad or
        /// tile the whole batch, and in split mode this is also the tile size.
        /// </summary>
        [DataMember(Name = "trainingImageSize")]
        public Size TrainingImageSize { get; private set; }

        /// <summary>
        /// Chooses between letterboxing whole images (false) and cutting them into
        /// TrainingImageSize tiles (true). PrepareImages and ParseOutputs both branch on it, so the
        /// two calls for one batch must see the same value.
        /// </summary>
        [DataMember(Name = "isTrainingImageSplit")]
        public bool IsTrainingImageSplit { get; private set; }

        /// <summary>
        /// Sent to the Python side in the initialization JSON; the channel count of incoming images
        /// is not compared with it here.
        /// </summary>
        [DataMember(Name = "trainingImageChannel")]
        public int TrainingImageChannel { get; private set; }

        /// <summary>
        /// Stored as given. PrepareInitializeParameters joins it, like the two paths below, onto
        /// the runtime location, and Path.Combine leaves it unchanged when it is rooted.
        /// </summary>
        [DataMember(Name = "featureIndexesFilePath")]
        public string FeatureIndexesFilePath { get; private set; }

        [DataMember(Name = "trainingFeaturesFilePath")]
        public string TrainingFeaturesFilePath { get; private set; }

        [DataMember(Name = "trainingScoresFilePath")]
        public string TrainingScoresFilePath { get; private set; }

        /// <summary>
        /// Passed through unchanged to the Python side in the initialization JSON.
        /// </summary>
        [DataMember(Name = "analyzingMode")]
        public int AnalyzingMode { get; private set; } = DefaultAnalyzingMode;

        public const int DefaultAnalyzingMode = 3;

        public static readonly string DefaultFeatureIndexesFileName = "train_feat_list.pkl";

        public static readonly string DefaultTrainingFeaturesFileName = "train_feat_mean.npz";

        public static readonly string DefaultTrainingScoresFileName = "train_scores.npz";

        /// <summary>
        /// GetSplitSize rounds both tile sides down to a multiple of this value.
        /// </summary>
        public static readonly int PredictabImageSizeCoefficient = 32;

        private const int MaxSplitLength = 1024;

        /// <summary>
        /// Relative location under pythonPath that the constructor uses when no plugin script path
        /// is given.
        /// </summary>
        public static readonly string DefalutPluginScriptPath = Path.Combine("belsarel\\service\\plugins\\", "AnomalyDetector.py");

        /// <summary>
        /// Passes Segmentation as the predictor type to the base. When servicePluginScriptPath is
        /// null, the plugin script defaults to DefalutPluginScriptPath under pythonPath. The three
        /// file paths must not be null, while size, channel count, split flag and mode are stored
        /// without checks.
        /// </summary>
        public PythonImageAnomalyDetector(
            string pythonPath,
            Size trainingImageSize,
            int trainingImageChannel,
            bool isTrainingImageSplit,
            string featureIndexesFilePath,
            string trainingFeaturesFilePath,
            string trainingScoresFilePath,
            int analyzingMode = DefaultAnalyzingMode,
            string servicePluginScriptPath = null,
            string serviceScriptPath = null)
            : base(ImagePredictorType.Segmentation, pythonPath, servicePluginScriptPath ?? Path.Combine(pythonPath, DefalutPluginScriptPath), serviceScriptPath)
        {
            TrainingImageSize = trainingImageSize;
            TrainingImageChannel = trainingImageChannel; 
            IsTrainingImageSplit = isTrainingImageSplit;
            FeatureIndexesFilePath = featureIndexesFilePath ?? throw new ArgumentNullException(nameof(featureIndexesFilePath));
            TrainingFeaturesFilePath = trainingFeaturesFilePath ?? throw new ArgumentNullException(nameof(trainingFeaturesFilePath));
            TrainingScoresFilePath = trainingScoresFilePath ?? throw new ArgumentNullException(nameof(trainingScoresFilePath));
            AnalyzingMode = analyzingMode;
        }

        /// <summary>
        /// Reads total and free memory, divides each by 1024, logs both and returns (free − 8.86) ×
        /// 100000 truncated to int. For example, a free value of 16 gives 714000. Any free value
        /// below 8.86 gives a negative result. If reading fails, the error is logged and both
        /// values stay 8, which also gives a negative result.
        /// </summary>
        public static int GetTrainableImageSize()
        {
            var minimumCount = 8d;
            var availableCount = 8d;

            try
            {
                var memoryMetric = SystemInformation.GetMemoryMetrics();
                minimumCount = memoryMetric.Total / 1024.0;
                availableCount = memoryMetric.Free / 1024.0;

                LogManager.Logger.Debug($"Free RAM: {availableCount.ToString(System.Globalization.CultureInfo.CurrentCulture)}", null);
                LogManager.Logger.Debug($"Total RAM: {minimumCount.ToString(System.Globalization.CultureInfo.CurrentCulture)}", null);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("Prepare initialization parameters", ex, false);
            }

            var result = (int)((availableCount - 8.86) * 100000);
            return result;
        }

        /// <summary>
        /// Builds the JSON handed to the Python service at startup, with keys taken from the
        /// DataMember names of InitialParameters. Device comes from the inherited Device property.
        /// Each file path is joined onto runtimeLocation, so "models" and "train_scores.npz" become
        /// "models\train_scores.npz" on Windows.
        /// </summary>
        protected override string PrepareInitializeParameters(string runtimeLocation, string device = "")
        {
            var param = new InitialParameters
            {
                Device = Device,
                FeatureIndexesFilePath = Path.Combine(runtimeLocation, FeatureIndexesFilePath),
                TrainingFeaturesFilePath = Path.Combine(runtimeLocation, TrainingFeaturesFilePath),
                TrainingScoresFilePath = Path.Combine(runtimeLocation, TrainingScoresFilePath),
                AnalyzingMode = AnalyzingMode,
                TrainingImageChannel = TrainingImageChannel,
            };

            return JsonSerializer.ToJsonString(param);
        }

        /// <summary>
        /// Payload shape for the initialization JSON; PrepareInitializeParameters is the only code
        /// here that fills and serializes it.
        /// </summary>
        [DataContract]
        private sealed class InitialParameters
        {
            [DataMember(Name = "device")]
            public string Device { get; set; }

            [DataMember(Name = "featureIndexesFilePath")]
            public string FeatureIndexesFilePath { get; set; }

            [DataMember(Name = "trainingFeaturesFilePath")]
            public string TrainingFeaturesFilePath { get; set; }

            [DataMember(Name = "trainingScoresFilePath")]
            public string TrainingScoresFilePath { get; set; }

            [DataMember(Name = "analyzingMode")]
            public int AnalyzingMode { get; set; }

            [DataMember(Name = "trainingImageChannel")]
            public int TrainingImageChannel { get; set; }
        }

        // 入力画像が検査処理可能な画像サイズを超えている場合、入力画像を検査可能な縦横比で
        // 分割を行う
        public static Size GetSplitSize(Size imageSize, int processableImagePix)
        {
            // Images already within the pixel budget keep their own size. Otherwise the tile
            // starts as a square of side floor(sqrt(budget)) and each side is clipped to the
            // image. For example, a 2000x1500 image with a budget of 1,000,000 starts at 1000x1000
            // with nothing clipped.
            if (imageSize.Width * imageSize.Height <= processableImagePix)
                return imageSize;

            var value = (int)Math.Sqrt(processableImagePix);
            var splitSize = new Size(value, value);
            var reduceWidth = false;
            var reduceHeight = false;

            if (splitSize.Width > imageSize.Width)
            {
                splitSize.Width = imageSize.Width;
                reduceWidth = true;
            }
            if (splitSize.Height > imageSize.Height)
            {
                splitSize.Height = imageSize.Height;
                reduceHeight = true;
            }
            // count is the part of the budget lost to clipping. It is moved into the unclipped
            // side only when it adds at least one whole row or column; in the 2000x1500 example it
            // is 0, so nothing moves.
            var count = processableImagePix - splitSize.Width * splitSize.Height;
            if (count / splitSize.Width > 0 || count / splitSize.Height > 0)
            {
                if (reduceWidth)
                {
                    splitSize.Height += count / splitSize.Width;
                }
                else if (reduceHeight)
                {
                    splitSize.Width += count / splitSize.Height;
                }
                else
                {
                    // Neither side was clipped, so the leftover widens the tile. If that
                    // overshoots the image width, the excess area is moved into the height
                    // instead.
                    splitSize.Width += count / splitSize.Height;
                    if (splitSize.Width > imageSize.Width)
                    {
                        var c = (splitSize.Width - imageSize.Width) * splitSize.Height;
                        splitSize.Width = imageSize.Width;
                        splitSize.Height += c / splitSize.Width;
                    }
                }
            }
            // Each side is capped at 1024 before the multiple-of-32 adjustment below.
            if (splitSize.Width > 1024)
                splitSize.Width = 1024;

            if (splitSize.Height > 1024)
                splitSize.Height = 1024;

            // A side that divides the image exactly is grown by 32 before the round-down. In the
            // example, 2000 % 1000 == 0, so the width becomes 1032 and rounds down to 1024, while
            // the height of 1000 rounds down to 992, giving 1024x992.
            if (imageSize.Width % splitSize.Width == 0)
                splitSize.Width += PredictabImageSizeCoefficient;

            if (imageSize.Height % splitSize.Height == 0)
                splitSize.Height += PredictabImageSizeCoefficient;

            // adjust split size
            splitSize.Width = (splitSize.Width / PredictabImageSizeCoefficient) * PredictabImageSizeCoefficient;
            splitSize.Height = (splitSize.Height / PredictabImageSizeCoefficient) * PredictabImageSizeCoefficient;

            return splitSize;
        }

        /// <summary>
        /// Lays tiles of splitSize over the image in column-major order: every row of the first
        /// column, then the next column. The column count is the ceiling of width over tile width,
        /// and the surplus of the tiles over the image is shared as overlap between neighbours. For
        /// a 2000x1500 image with 1024x992 tiles, two columns with overlap 48 give x = 0 and 976,
        /// and two rows with overlap 484 give y = 0 and 508, so four rectangles result. An image no
        /// larger than the tile gets one rectangle at the origin with the full tile size.
        /// </summary>
        private static IList<Rectangle> GetSplitRectangles(Size imageSize, Size splitSize)
        {
            var columnCount = imageSize.Width / splitSize.Width;
            if (imageSize.Width % splitSize.Width != 0)
                columnCount++;
            var rowCount = imageSize.Height / splitSize.Height;
            if (imageSize.Height % splitSize.Height != 0)
                rowCount++;

            // With a single column or row there is no gap to share, so the divisor is forced to 1
            // to avoid dividing by zero.
            var divisorColumnCount = columnCount - 1;
            if (divisorColumnCount == 0)
                divisorColumnCount = 1;
            var divisorRowCount = rowCount - 1;
            if (divisorRowCount == 0)
                divisorRowCount = 1;

            var overlapCountWidth = (splitSize.Width * columnCount - imageSize.Width) / divisorColumnCount;
            var overlapCountHeight = (splitSize.Height * rowCount - imageSize.Height) / divisorRowCount;

            var list = new List<Rectangle>();
            // Step between neighbouring tile origins, i.e. tile size minus overlap; in the
            // example, 1024 − 48 = 976.
            var acquireWidth = splitSize.Width - overlapCountWidth;
            var acquireHeight = splitSize.Height - overlapCountHeight;
            // Largest origin that still keeps a tile inside the image, or 0 when the tile is at
            // least as wide. Each loop stops once its origin passes this value.
            var splitWidth = 0;
            if (imageSize.Width > splitSize.Width)
            {
                splitWidth = imageSize.Width - splitSize.Width;
            }

            var splitHeight = 0;
            if (imageSize.Height > splitSize.Height)
            {
                splitHeight = imageSize.Height - splitSize.Height;
            }

            // The last step is clamped to splitWidth or splitHeight, so the rounded-down overlap
            // cannot leave the right or bottom strip uncovered.
            for (var w = 0; w <= splitWidth; w = w < splitWidth ? Math.Min(w + acquireWidth, splitWidth) : w + acquireWidth)
            {
                for (var h = 0; h <= splitHeight; h = h < splitHeight ? Math.Min(h + acquireHeight, splitHeight) : h + acquireHeight)
                {
                    list.Add(new Rectangle(w, h, splitSize.Width, splitSize.Height));
                }
            }
            return list;
        }

        /// <summary>
        /// Crops one tile per rectangle from GetSplitRectangles and maps each crop to its
        /// rectangle. The crops belong to the caller.
        /// </summary>
        public static IDictionary<IImage, Rectangle> GetSplitImage(IImage image, Size splitSize)
        {
            if (image is null)
                throw new ArgumentNullException(nameof(image));

            var rectangles = GetSplitRectangles(new Size(image.Width, image.Height), splitSize);
            var dict = new Dictionary<IImage, Rectangle>();
            foreach (var rect in rectangles)
            {
                dict.Add(image.Crop(rect), rect);
            }
            return dict;
        }

        /// <summary>
        /// Returns null when every image already has TrainingImageSize, and the base Predict then
        /// sends the originals. Otherwise every image in the batch, including matching ones, is
        /// padded or tiled. The returned list is disposed by Predict after processing.
        /// </summary>
        protected override List<IImage> PrepareImages(IReadOnlyList<IImage> images)
        {
            if (images is null)
                throw new ArgumentNullException(nameof(images));

            var isResizeNecessary = false;
            foreach (var image in images)
            {
                if (image.Height == TrainingImageSize.Height &&
                    image.Width == TrainingImageSize.Width)
                    continue;
                isResizeNecessary = true;
                break;
            }

            if (!isResizeNecessary)
                return null;

            if (!IsTrainingImageSplit)
            {
                var newImages = new List<IImage>();

                try
                {
                    foreach (var image in images)
                    {
                        newImages.Add(Pad(image, TrainingImageSize));
                    }
                }
                catch (Exception ex)
                {
                    // The images already created are disposed before the exception is rethrown.
                    LogManager.Logger.Error("Images Pad failure", ex, false);

                    foreach (var v in newImages)
                    {
                        v.Dispose();
                    }

                    throw;
                }

                return newImages;
            }
            else
            {
                var newImages = new List<IImage>();

                try
                {
                    // Tiles are appended image after image as listed by the dictionary's keys.
                    // ParseOutputs assumes each image's tiles follow GetSplitRectangles order, so
                    // the count and order must agree.
                    foreach (var image in images)
                    {
                        newImages.AddRange(GetSplitImage(image, TrainingImageSize).Keys);
                    }
                }
                catch (Exception ex)
                {
                    LogManager.Logger.Error("Images Grid failure", ex, false);

                    foreach (var v in newImages)
                    {
                        v.Dispose();
                    }

                    throw;
                }

                return newImages;
            }
        }

        /// <summary>
        /// Turns the raw byte outputs into one ImageSegmenterOutput per original image, keyed by
        /// the single class name; preparedImages is not read. Without splitting there is one output
        /// per image. With splitting there is one output per tile, consumed in sequence. If any
        /// image fails, the outputs already built are disposed and the exception is rethrown.
        /// </summary>
        protected override List<IImagePredictorOutput> ParseOutputs(
            IReadOnlyList<byte[]> processOutputs,
            IReadOnlyList<IImage> originalImages,
            IReadOnlyList<IImage> preparedImages)
        {
            if (processOutputs is null)
                throw new ArgumentNullException(nameof(processOutputs));

            if (originalImages is null)
                throw new ArgumentNullException(nameof(originalImages));

            if (OutputClassNames.Count != 1)
                throw new NotImplementedException("Not supported multiple output.");

            var outputList = new List<IImagePredictorOutput>();

            try
            {
                if (!IsTrainingImageSplit)
                {
                    for (var i = 0; i < originalImages.Count; i++)
                    {
                        var scoreMaps = new Dictionary<string, IImage>();

                        try
                        {
                            IImage scoreMap = null;
                            try
                            {
                                // Decodes the i-th output into an image, so outputs must match
                                // originalImages index by index.
                                scoreMap = new OpenCvImage(processOutputs[i]);

                                // マップからPadクロップ処理
                                if (scoreMap.Width != originalImages[i].Width || scoreMap.Height != originalImages[i].Height)
                                {
                                    // A map of the padded size is turned back to the original size
                                    // by CropPad, which removes the borders Pad added. The decoded
                                    // map is disposed once the new one exists.
                                    var s = CropPad(scoreMap, new Size(originalImages[i].Width, originalImages[i].Height));
                                    scoreMap.Dispose();
                                    scoreMap = s;
                                }

                                scoreMaps.Add(OutputClassNames[0], scoreMap);
                                // 移譲成功したら、ここでnull代入で参照を切る
                                scoreMap = null;
                            }
                            finally
                            {
                                if (scoreMap != null)
                                    scoreMap.Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                            LogManager.Logger.Error("Reconstruct scoremap failure", ex, false);
                            foreach (var v in scoreMaps.Values)
                            {
                                v.Dispose();
                            }
                            throw;
                        }

                        var output = new ImageSegmenterOutput()
                        {
                            InputImage = originalImages[i],
                            ScoreMaps = scoreMaps,
                        };
                        outputList.Add(output);
                    }
                }
                else
                {
                    // スプリットモードの場合
                    // 分割画像を再構成する 
                    var count = 0;
                    // count runs across all images in the batch, so processOutputs must list every
                    // tile of the first image, then every tile of the second, and so on.
                    foreach (var img in originalImages)
                    {
                        var scoreMaps = new Dictionary<string, IImage>();
                        var imageSize = new Size(img.Width, img.Height);

                        // Recomputes the tiles PrepareImages cut from this image. If the batch
                        // went unprepared because every image already had TrainingImageSize, this
                        // yields one full-image rectangle, matching one output per image.
                        var rectangles = GetSplitRectangles(imageSize, TrainingImageSize);

                        try
                        {
                            IImage scoreMap = null;
                            try
                            {
                                // The full-size map starts as a single-channel zero image, and
                                // each tile's map is merged into it at its rectangle.
                                scoreMap = OpenCvImage.CreateZeroedImage(imageSize, 1);

                                var openings = new List<Rectangle>();
                                foreach (var rect in rectangles)
                                {
                                    // Each tile map is disposed right after its merge, so only the
                                    // full-size map is kept.
                                    using var scoreMapSplit = new OpenCvImage(processOutputs[count]);
                                    // The rectangles returned by MergeSplitScoremaps are
                                    // collected, and SmoothScoremap runs over them once every tile
                                    // has been merged.
                                    var merged = MergeSplitScoremaps(scoreMap, scoreMapSplit, rect);
                                    openings.AddRange(merged);

                                    count++;
                                }

                                // 切れ目に対応する処理をする
                                if (openings.Any())
                                {
                                    LogManager.Logger.Debug("Resolve strange line included in reconstructed image.", null);
                                    SmoothScoremap(scoreMap, openings);
                                }

                                scoreMaps.Add(OutputClassNames[0], scoreMap);
                                // 移譲成功したら、ここでnull代入で参照を切る
                                scoreMap = null;
                            }
                            finally
                            {
                                if (scoreMap != null)
                                    scoreMap.Dispose();
                            }
                        }
                        catch (Exception ex)
                        {
                            LogManager.Logger.Error("Reconstruct scoremap failure", ex, false);
                            foreach (var v in scoreMaps.Values)
                            {
                                v.Dispose();
                            }
                            throw;
                        }

                        var output = new ImageSegmenterOutput()
                        {
                            InputImage = img,
                            ScoreMaps = scoreMaps,
                        };
                        outputList.Add(output);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("Outputs parse failure", ex, false);

                foreach (var v in outputList)
                {
                    v.Dispose();
                }

                throw;
            }

            return outputList;
        }


        /// <summary>
        /// Letterboxes an image into outputSize: a zeroed canvas with the image centred on it. An
        /// image larger in either dimension is first scaled by the smaller of the two ratios so
        /// that it fits whole. A smaller image is pasted without scaling.
        /// </summary>
        private IImage Pad(IImage image, Size outputSize)
        {
            IImage img = null;
            try
            {
                if (image.Width > outputSize.Width || image.Height > outputSize.Height)
                {
                    // For example, 1200x800 into 600x600 gives ratios 0.5 and 0.75, so the image
                    // is resized to 600x400 and pasted at (0, 100).
                    var p = (double)outputSize.Width / image.Width;
                    var q = (double)outputSize.Height / image.Height;
                    var rr = p < q ? p : q;

                    // 元画像のリサイズをした際の画像サイズを算出
                    var resW = (int)Math.Ceiling(image.Width * rr);
                    // The ceiling can exceed the target by a pixel through rounding, so each side
                    // is clamped.
                    if (resW > outputSize.Width) resW = outputSize.Width;
                    var resH = (int)Math.Ceiling(image.Height * rr);
                    if (resH > outputSize.Height) resH = outputSize.Height;

                    using (var reImg = image.CreateResizedImage(resW, resH, ResizeMode.Resize))
                    {
                        img = OpenCvImage.CreateZeroedImage(
                            outputSize, image.ChannelNum);

                        img.PasteImage(
                            reImg,
                            (outputSize.Width - reImg.Width) / 2,
                            (outputSize.Height - reImg.Height) / 2);
                    }
                    return img;
                }
                else
                {
                    // For example, 500x300 into 600x600 is pasted unscaled at (50, 150).
                    img = OpenCvImage.CreateZeroedImage(
                        outputSize, image.ChannelNum);

                    img.PasteImage(
                        image,
                        (outputSize.Width - image.Width) / 2,
                        (outputSize.Height - image.Height) / 2);

                    return img;
                }
            }
            catch (Exception ex)
            {
                // The canvas, if already created, is disposed before the exception is rethrown.
                LogManager.Logger.Error("PrepareImages failure", ex, false);

                if (img != null)
                    img.Dispose();

                throw;
            }
        }

        /// <summary>
        /// Inverse of Pad for a score map: it takes the centred region Pad filled and brings it
        /// back to outputSize. When the map is smaller than outputSize in either dimension, the
        /// region is found with the same smaller-ratio rule. For a 1200x800 original and a 600x600
        /// map, the ratios are 0.5 and 0.75, so the 600x400 region at (0, 100) is cropped and
        /// resized to 1200x800. The caller disposes scoreMap afterwards.
        /// </summary>
        private IImage CropPad(IImage scoreMap, Size outputSize)
        {

            if (scoreMap.Width < outputSize.Width || scoreMap.Height < outputSize.Height)
            {
                var p = (double)scoreMap.Width / outputSize.Width;
                var q = (double)scoreMap.Height / outputSize.Height;
                var rr = p < q ? p : q;

                // 元画像のRestrictedした際の画像サイズを算出
                var resW = (int)Math.Ceiling(outputSize.Width * rr);
                if (resW > scoreMap.Width) resW = scoreMap.Width;
                var resH = (int)Math.Ceiling(outputSize.Height * rr);
                if (resH > scoreMap.Height) resH = scoreMap.Height;

                var resSize = new Size(resW, resH);

                using (var cropImg = scoreMap.Crop(
                    (scoreMap.Width - resSize.Width) / 2,
                    (scoreMap.Height - resSize.Height) / 2,
                    resSize.Width,
                    resSize.Height))
                {
                    var reScoreMap = cropImg.CreateResizedImage(
                        outputSize.Width,
                        outputSize.Height,
                        ResizeMode.Resize);

                    return reScoreMap;
                }
            }
            // A map at least as large as outputSize in both dimensions is only cropped around its
            // centre. For example, a 600x600 map for a 500x300 original is cropped at (50, 150).
            return scoreMap.Crop(
                (scoreMap.Width - outputSize.Width) / 2,
                (scoreMap.Height - outputSize.Height) / 2,
                outputSize.Width,
                outputSize.Height);
        }
    }
}
