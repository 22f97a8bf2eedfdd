/*
 * Crops one fixed-size region per blob found in a class score map; the size is Size, 256x256 by
 * default. ProcessingCommon filters blobs by size and area and gives each one a rectangle of the
 * fixed size. It merges overlapping rectangles if configured and resizes them again, applies
 * Offset, drops rectangles outside the original image and builds result buffers from the rest. An
 * empty list is returned whenever a filter leaves no blobs.
 */
namespace Belsarel.VI.Core.Prediction.Image.Preprocessing
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Runtime.Serialization;

    using Belsarel.VI.Core.Data;
    using Belsarel.VI.Core.Logging;

    /// <summary>
    /// 固定サイズ切り出し処理<br />
    /// クラススコアマップからクラスごとにブロブ解析し、その領域で切り出します。
    /// </summary>
    [DataContract]
    [Serializable]
    public class CropSegmentedRectProcessor : CropSegmentedProcessor
    {
        /// <summary>
        /// 最大面積時の切り出しサイズ
        /// </summary>
        public override Size? MaxAreaCropSize
        {
            get
            {
                // Every crop has this size, so it is also the crop size at maximum area.
                return this.Size;
            }
        }

        /// <summary>
        /// 自動矩形生成サイズ
        /// </summary>
        [DataMember(Name = "size")]
        public Size Size { get; set; } = new Size(256, 256);

        /// <summary>Initializes a new instance of the <see cref="CropSegmentedRectProcessor"/> class.</summary>
        public CropSegmentedRectProcessor(bool isCropOriginalImage)
            : base(CropType.SegmentedRect, isCropOriginalImage)
        {
        }

        /// <summary>
        /// 画像加工共通処理
        /// </summary>
        /// <param name="originalImage">変換前の画像</param>
        /// <param name="imageBuffer">変換元情報</param>
        /// <param name="blobs">ブロブ郡</param>
        /// <returns>画像加工後の結果リスト</returns>
        protected override List<ProcessingImageBuffer> ProcessingCommon(IImage originalImage, ProcessingImageBuffer imageBuffer, IList<IBlob> blobs, IImage scoreMap)
        {
            if (!blobs.Any())
            {
                return new List<ProcessingImageBuffer>();
            }

            var blobList = new BlobList(blobs);

            // These limits are tested against the blobs' detected extent, before the fixed size is
            // applied.
            if (this.IsSeparatelySize)
            {
                blobList.CheckWidth(this.MinSizeX, this.MaxSizeX);
                blobList.CheckHeight(this.MinSizeY, this.MaxSizeY);
            }
            else
            {
                blobList.CheckSize(this.MinSize, this.MaxSize);
            }

            blobList.CheckArea(this.MinArea, this.MaxArea);
            if (!blobList.Blobs.Any())
            {
                return new List<ProcessingImageBuffer>();
            }

            var width = this.Size.Width;
            var height = this.Size.Height;

            // Rectangles of Size replace the blob extents from here on; Centroid is passed through
            // unchanged.
            blobList.FixedSize(width, height, this.Centroid);
            if (this.OverlappingLimit < 1.0D)
            {
                blobList.MergeBlobs(this.OverlappingLimit);
                // Applied again after merging so merged rectangles also end up at the fixed size.
                blobList.FixedSize(width, height, this.Centroid);
            }

            if ((this.Offset.X != 0) || (this.Offset.Y != 0))
            {
                // For a tilted buffer with IsRotatingCoordinate false, Offset is rotated by 360
                // minus the buffer angle. With Angle 90, Offset (0, 10) gives x = (int)(-10·sin
                // 270°) = 10 and y = (int)(10·cos 270°) = 0 after truncation.
                if ((imageBuffer.BoundingBox.Angle != 0.0D) && !this.IsRotatingCoordinate)
                {
                    var radian = ((360.0D - imageBuffer.BoundingBox.Angle) / 180.0D) * Math.PI;

                    var x = (int)((this.Offset.X * Math.Cos(radian)) - (this.Offset.Y * Math.Sin(radian)));
                    var y = (int)((this.Offset.X * Math.Sin(radian)) + (this.Offset.Y * Math.Cos(radian)));

                    blobList.Shift(x, y);
                }
                else
                {
                    blobList.Shift(this.Offset.X, this.Offset.Y);
                }
            }

            // Bounds of the original image in buffer coordinates, the origin moved back by the
            // bounding box position.
            var originalImageRect = new Rectangle(
                -imageBuffer.BoundingBox.X,
                -imageBuffer.BoundingBox.Y,
                originalImage.Width,
                originalImage.Height);

            blobList.CheckRect(originalImageRect);
            if (!blobList.Blobs.Any())
            {
                return new List<ProcessingImageBuffer>();
            }

            var rectangles = blobList.ToRectangles().ToList();
            // Containment is computed from the same materialized list that is passed on below.
            var containsImage = CropProcessor.CheckROIContainsImage(imageBuffer, rectangles);

            var ret = this.CreateProcessingImageBuffersFromBlobs(
                originalImage,
                imageBuffer,
                rectangles,
                containsImage,
                scoreMap,
                this.ClassName);

            LogManager.Logger.Debug("CropSegmentedRectProcessor.ProcessingCommon completed.");

            return ret;
        }
    }
}
