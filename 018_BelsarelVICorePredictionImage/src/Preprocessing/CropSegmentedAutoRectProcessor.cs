/*
 * Crops one region per blob found in a class score map, sizing each crop from the blob's own
 * extent scaled by Rate rather than from a fixed size. The base class Process finds the blobs and
 * calls ProcessingCommon. ProcessingCommon filters them by size and area, scales them and, if
 * configured, merges overlapping ones. It then shifts them by Offset, drops those outside the
 * original image and hands the remaining rectangles to CreateProcessingImageBuffersFromBlobs.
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
    /// 自動切り出し処理クラス<br />
    /// クラススコアマップからクラスごとにブロブ解析し、その領域で切り出します。
    /// </summary>
    [DataContract]
    [Serializable]
    public class CropSegmentedAutoRectProcessor : CropSegmentedProcessor
    {
        /// <summary>
        /// 最大面積時の切り出しサイズ<br />
        /// 切り出しサイズは変更できないので、常にnull値を返します。
        /// </summary>
        public override Size? MaxAreaCropSize
        {
            // The crop size follows each blob, so there is no single size to report for the
            // maximum-area case.
            get
            {
                return null;
            }
        }

        /// <summary>
        /// 自動矩形生成レート
        /// </summary>
        [DataMember(Name = "rate")]
        public SizeF Rate { get; set; } = new SizeF(1.0F, 1.0F);

        /// <summary>Initializes a new instance of the <see cref="CropSegmentedAutoRectProcessor"/> class.</summary>
        public CropSegmentedAutoRectProcessor(bool isCropOriginalImage)
            : base(CropType.SegmentedAutoRect, isCropOriginalImage)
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
            // No blobs means no crops; an empty list, never null, is returned here and at each
            // later early exit.
            if (!blobs.Any())
            {
                return new List<ProcessingImageBuffer>();
            }

            var blobList = new BlobList(blobs);

            // With IsSeparatelySize, width and height are checked against their own limits;
            // otherwise MinSize and MaxSize are used for both.
            if (this.IsSeparatelySize)
            {
                blobList.CheckWidth(this.MinSizeX, this.MaxSizeX);
                blobList.CheckHeight(this.MinSizeY, this.MaxSizeY);
            }
            else
            {
                blobList.CheckSize(this.MinSize, this.MaxSize);
            }

            // Area limits apply in both modes, after the size check.
            blobList.CheckArea(this.MinArea, this.MaxArea);
            // The size and area checks can leave no blobs, so the list is tested before any
            // scaling work.
            if (!blobList.Blobs.Any())
            {
                return new List<ProcessingImageBuffer>();
            }

            // Rate is applied per axis to each blob's rectangle, and Centroid is passed through
            // unchanged.
            blobList.MultiplySizeRate(this.Rate.Width, this.Rate.Height, this.Centroid);
            // The scaled blobs are checked again, this time with no limits passed, and the list
            // may come out empty.
            blobList.CheckSize();
            if (!blobList.Blobs.Any())
            {
                return new List<ProcessingImageBuffer>();
            }

            // OverlappingLimit defaults to 1.0, so merging runs only when it is set below that.
            if (this.OverlappingLimit < 1.0D)
            {
                blobList.MergeBlobs(this.OverlappingLimit);
            }

            if ((this.Offset.X != 0) || (this.Offset.Y != 0))
            {
                // For a tilted buffer with IsRotatingCoordinate false, Offset is rotated by 360
                // minus the buffer angle. With Angle 90, Offset (10, 0) gives x = (int)(10·cos
                // 270°) = 0, with the tiny rounding error truncated toward zero, and y =
                // (int)(10·sin 270°) = -10.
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

            // The original image expressed in buffer coordinates: a bounding box at (100, 50) in a
            // 640x480 image gives (-100, -50, 640, 480). Blobs are checked against this rectangle.
            Rectangle originalImageRect = new Rectangle(
                -imageBuffer.BoundingBox.X,
                -imageBuffer.BoundingBox.Y,
                originalImage.Width,
                originalImage.Height);

            blobList.CheckRect(originalImageRect);
            if (!blobList.Blobs.Any())
            {
                return new List<ProcessingImageBuffer>();
            }

            // Rectangles are materialized once, so the containment check and the buffer creation
            // see the same list.
            var rectangles = blobList.ToRectangles().ToList();
            var containsImage = CheckROIContainsImage(imageBuffer, rectangles);

            var ret = this.CreateProcessingImageBuffersFromBlobs(
                originalImage,
                imageBuffer,
                rectangles,
                containsImage,
                scoreMap,
                this.ClassName);

            LogManager.Logger.Debug("CropSegmentedAutoRectProcessor.ProcessingCommon completed.");

            return ret;
        }
    }
}
