/*
 * Base for the segmented crop processors. Process turns the output attached to an image buffer
 * into a score map and blobs, then passes both to the subclass's ProcessingCommon, which chooses
 * the crop rectangles. Segmenter output supplies a per-class score map that is thresholded into
 * connected-component blobs. Shape-extraction output supplies its contours as blobs, plus a score
 * map rendered at the buffer image's size. When designated regions are enabled, DrawScoreMap
 * blanks the score map either outside or inside those regions, always on a clone or a freshly
 * rendered map, so the output's own map is never altered.
 */
namespace Belsarel.VI.Core.Prediction.Image.Preprocessing
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.Serialization;

    using Belsarel.VI.Core.Data;
    using Belsarel.VI.Core.Diagnosis;
    using Belsarel.VI.Core.Engine;
    using Belsarel.VI.Core.Logging;
    using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;

    /// <summary>
    /// 切り出し処理の基本クラス<br />
    /// クラススコアマップからクラスごとにブロブ解析し、その領域で切り出します。
    /// </summary>
    [DataContract]
    [Serializable]
    public abstract class CropSegmentedProcessor : CropProcessor
    {
        /// <summary>
        /// クラス名
        /// </summary>
        [DataMember(Name = "className")]
        public string ClassName { get; set; }

        /// <summary>
        /// スコア値大小判定閾値
        /// </summary>
        [DataMember(Name = "threshold")]
        public double Threshold { get; set; }

        /// <summary>
        /// 切り出し位置のオフセット値
        /// </summary>
        [DataMember(Name = "offset")]
        public Point Offset { get; set; }

        /// <summary>
        /// オフセット値を加工画像の傾きに追加して計算するか<br />
        /// falseは切り出し時画像の傾きに補正されます。<br />
        /// trueは0度の座標補正の計算になります。
        /// </summary>
        [DataMember(Name = "isRotatingCoordinate")]
        public bool IsRotatingCoordinate { get; set; }

        /// <summary>
        /// 最小サイズ
        /// </summary>
        [DataMember(Name = "minSize")]
        public int MinSize { get; set; }

        /// <summary>
        /// 最小幅
        /// </summary>
        [DataMember(Name = "minSizeX")]
        public int MinSizeX { get; set; } = 0;

        /// <summary>
        /// 最小高さ
        /// </summary>
        [DataMember(Name = "minSizeY")]
        public int MinSizeY { get; set; } = 0;

        /// <summary>
        /// サイズを幅高さで個別に判定するか
        /// </summary>
        [DataMember(Name = "isSeparatelySize")]
        public bool IsSeparatelySize { get; set; } = false;

        /// <summary>
        /// 最大サイズ
        /// </summary>
        [DataMember(Name = "maxSize")]
        public int MaxSize { get; set; } = -1;

        /// <summary>
        /// 最大幅
        /// </summary>
        [DataMember(Name = "maxSizeX")]
        public int MaxSizeX { get; set; } = -1;

        /// <summary>
        /// 最大高さ
        /// </summary>
        [DataMember(Name = "maxSizeY")]
        public int MaxSizeY { get; set; } = -1;

        /// <summary>
        /// 最小面積
        /// </summary>
        [DataMember(Name = "minArea")]
        public int MinArea { get; set; } = 0;

        /// <summary>
        /// 最大面積
        /// </summary>
        [DataMember(Name = "maxArea")]
        public int MaxArea { get; set; } = -1;

        /// <summary>
        /// ブロブ平均幅高さ切り出しか
        /// </summary>
        [DataMember(Name = "centroid")]
        public bool Centroid { get; set; } = false;

        /// <summary>
        /// 重複ブロブマージ例外判定割合
        /// </summary>
        [DataMember(Name = "overlappingLimit")]
        public double OverlappingLimit { get; set; } = 1.0D;

        /// <summary>
        /// ユーザー指定エリア対象か
        /// </summary>
        [DataMember(Name = "isDesignatedRegion")]
        public bool IsDesignatedRegion { get; set; } = false;

        /// <summary>
        /// ユーザー指定エリア対象外か
        /// </summary>
        [DataMember(Name = "isDesignatedOutRange")]
        public bool IsDesignatedOutRange { get; set; }

        /// <summary>
        /// ユーザー指定エリア
        /// </summary>
        [DataMember(Name = "designatedRegions")]
        public IList<IBoundingBox> DesignatedRegions { get; set; }

        /// <summary>Initializes a new instance of the <see cref="CropSegmentedProcessor"/> class.</summary>
        protected CropSegmentedProcessor(CropType cropType, bool isCropOriginalImage)
            : base(cropType, isCropOriginalImage)
        {
        }

        /// <summary>
        /// ブロブ解析の領域での切り出し処理
        /// </summary>
        /// <param name="originalImage">変換前の画像</param>
        /// <param name="imageBuffer">変換元情報</param>
        /// <returns>画像加工後の結果リスト</returns>
        public override IList<ProcessingImageBuffer> Process(IImage originalImage, ProcessingImageBuffer imageBuffer)
        {
            // Both arguments are required; imageBuffer.Output selects where the blobs come from.
            if (originalImage == null)
            {
                throw new ArgumentNullException(nameof(originalImage));
            }

            if (imageBuffer == null)
            {
                throw new ArgumentNullException(nameof(imageBuffer));
            }

            // Failures inside, including the NotSupportedException below, are logged by the catch
            // and rethrown.
            try
            {
                LogManager.Logger.Debug("PixelsCorrectionOpenCvShapeRoiProcessor.Process started.");

                var imageProcessingOutput = imageBuffer.Output;
                switch (imageProcessingOutput)
                {
                    case IImageSegmenterOutput imageSegmenterOutput:
                        // With designated regions, the map is cloned so masking cannot change the
                        // output's own map. The clone is disposed only after ProcessingCommon has
                        // returned.
                        if (this.IsDesignatedRegion && this.DesignatedRegions?.Any() == true)
                        {
                            using (var scoreMap = imageSegmenterOutput.ScoreMaps[this.ClassName].Clone())
                            {
                                this.DrawScoreMap(scoreMap, imageBuffer.BoundingBox);
                                // Blobs are taken from the masked clone, so the masking decides
                                // which areas can produce crops.
                                var blobs = scoreMap.GetConnectedComponetBlobs(this.Threshold);

                                return this.ProcessingCommon(originalImage, imageBuffer, blobs, scoreMap);
                            }
                        }

                        {
                            // Without designated regions, the output's map is used directly and is
                            // not disposed here, since it belongs to the output.
                            var scoreMap = imageSegmenterOutput.ScoreMaps[this.ClassName];
                            var blobs = scoreMap.GetConnectedComponetBlobs(this.Threshold);

                            return this.ProcessingCommon(originalImage, imageBuffer, blobs, scoreMap);
                        }

                    case ShapeExtractionOutputData shapeExtractionOutputData:
                        {
                            // Here blobs come from the contours, not from the score map, so
                            // designated-region masking changes only the map handed to
                            // ProcessingCommon.
                            var blobs = shapeExtractionOutputData.ContourList.ToBlobList();
                            // The map is rendered in buffer-image coordinates, the same frame that
                            // DrawScoreMap translates regions into.
                            var scoreMapSize = new Size(imageBuffer.Image.Width, imageBuffer.Image.Height);

                            // This map is created here and disposed as soon as ProcessingCommon
                            // returns, so results must not keep using it afterwards.
                            using (var scoreMap = shapeExtractionOutputData.ToScoreMap(scoreMapSize))
                            {
                                // DrawScoreMap returns at once unless designated regions are
                                // enabled.
                                this.DrawScoreMap(scoreMap, imageBuffer.BoundingBox);

                                return this.ProcessingCommon(originalImage, imageBuffer, blobs, scoreMap);
                            }
                        }

                    // Any other output type has no score map to crop from.
                    default:
                        throw new NotSupportedException();
                }
            }
            catch (Exception exception)
            {
                LogManager.Logger.Error(
                    "CropSegmentedProcessor.Process failed to create object.",
                    exception);

                // A bare throw keeps the original exception and its stack trace for callers.
                throw;
            }
        }

        /// <summary>
        /// 画像加工共通処理
        /// </summary>
        /// <param name="originalImage">変換前の画像</param>
        /// <param name="imageBuffer">変換元情報</param>
        /// <param name="blobs">ブロブ郡</param>
        /// <returns>画像加工後の結果リスト</returns>
        protected abstract List<ProcessingImageBuffer> ProcessingCommon(
            IImage originalImage,
            ProcessingImageBuffer imageBuffer,
            IList<IBlob> blobs,
            IImage scoreMap);

        /// <summary>
        /// Blanks parts of scoreMap in place. Designated regions are given in original-image
        /// coordinates and are translated into the frame of boundingBox.
        /// </summary>
        private void DrawScoreMap(IImage scoreMap, IBoundingBox boundingBox)
        {
            if (scoreMap == null)
            {
                throw new ArgumentNullException(nameof(scoreMap));
            }

            // Same guard as in Process, so calling this without regions leaves the map unchanged.
            if (!this.IsDesignatedRegion || this.DesignatedRegions?.Any() != true)
            {
                return;
            }

            try
            {
                // Every channel is zero, alpha included; this is the value used to blank the map.
                var colorBlack = Color.FromArgb(0, 0, 0, 0);
                var scoreMapRect = new Rectangle(0, 0, scoreMap.Width, scoreMap.Height);
                // Keeps only regions intersecting the bounding box and shifts them to box-relative
                // coordinates, trimming width and height at the box's right and bottom edges but
                // not at its left or top. Example: box (100, 100, 200, 200) and region (250, 120,
                // 100, 50) give X 150, Y 20, width min(100, 50) = 50 and height min(50, 180) = 50.
                // The box angle is copied to each result.
                var designatedRegions = this.DesignatedRegions
                    .Where(d => d.Rect.IntersectsWith(boundingBox.Rect))
                    .Select(d => new { Region = d, X = d.X - boundingBox.X })
                    .Select(d => new { d.Region, d.X, Y = d.Region.Y - boundingBox.Y })
                    .Select(d => new { d.Region, d.X, d.Y, Width = Math.Min(d.Region.Width, boundingBox.Width - d.X) })
                    .Select(d => new { d.X, d.Y, d.Width, Height = Math.Min(d.Region.Height, boundingBox.Height - d.Y) })
                    .Select(d => new BoundingBox { Rect = new Rectangle(d.X, d.Y, d.Width, d.Height), Angle = boundingBox.Angle })
                    .Cast<IBoundingBox>()
                    .ToList();

                // When IsDesignatedOutRange is false, only the regions keep their values. Their
                // contents are copied out, the whole map is blanked, and the copies are pasted
                // back. The copies must be taken before blanking, or they would be blank too.
                if (!this.IsDesignatedOutRange)
                {
                    List<Tuple<IBoundingBox, IImage>> pasteImages = null;
                    try
                    {
                        // ToList forces every Crop to run now, before the DrawRect below.
                        pasteImages = designatedRegions
                            .Select(d => new { boundingBox = d, image = scoreMap.Crop(d.Rect) })
                            .Select(d => new Tuple<IBoundingBox, IImage>(d.boundingBox, d.image))
                            .ToList();

                        scoreMap.DrawRect(scoreMapRect, colorBlack);
                        // Each copy goes back at its region's top-left corner, restoring the
                        // original values there.
                        foreach (var (boundingBox2, image) in pasteImages)
                        {
                            scoreMap.PasteImage(image, boundingBox2.X, boundingBox2.Y);
                        }
                    }
                    catch (Exception exception)
                    {
                        // Logged here with its own message, then logged again by the outer catch.
                        LogManager.Logger.Error(
                            "CropSegmentedProcessor.DrawScoreMap failed to set designated area.",
                            exception);

                        throw;
                    }
                    finally
                    {
                        // The copied images are disposed whether or not pasting succeeded.
                        if (pasteImages?.Any() == true)
                        {
                            foreach (var pasteImage in pasteImages)
                            {
                                pasteImage.Item2?.Dispose();
                            }
                        }
                    }
                    // Returning here skips the inside-blanking loop below.
                    return;
                }

                // With IsDesignatedOutRange, the regions themselves are blanked and the rest of
                // the map is kept.
                foreach (var d in designatedRegions)
                {
                    scoreMap.DrawRect(d.Rect, colorBlack);
                }
            }
            catch (Exception exception)
            {
                LogManager.Logger.Error(
                    "CropSegmentedProcessor.DrawScoreMap failed to draw.",
                    exception);

                throw;
            }
        }

        /// <summary>デシリアライズ情報を読み込み前の処理</summary>
        /// <param name="streamingContext">シリアライズ時の状態</param>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext streamingContext)
        {
            // DataContract deserialization runs no constructor or field initializer, so these
            // members get their initializer values here and keep them when the data lacks them.
            // Other members missing from the data stay at their type defaults.
            OverlappingLimit = 1.0D;
            MinSizeX = 0;
            MaxSizeX = -1;
            MinSizeY = 0;
            MaxSizeY = -1;
        }
    }
}
