/*
 * Cuts a fixed-size patch around every sampled point of the enabled contours found by an earlier
 * shape-extraction step. Process turns each point into a Size-sized blob centred on it, clips the
 * blobs against the original image, builds a score map from the same extraction output, and hands
 * the rectangles and map to the CropProcessor helper that produces the crops. It returns an empty
 * list when no blob survives, and any failure is logged and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;

namespace Belsarel.VI.Core.Prediction.Image.Preprocessing;

[Serializable]
[DataContract]
public class CropContourFixedRectProcessor : CropProcessor
{
    [DataMember(Name = "size")]
    public Size Size { get; set; } = new(256, 256);

    [DataMember(Name = "overlappingLimit")]
    public double OverlappingLimit { get; set; } = 1;

    [DataMember(Name = "steps")]
    public int Steps { get; set; } = 256;

    public CropContourFixedRectProcessor(bool isCropOriginalImage) : base(CropType.ContourFixedRect,
        isCropOriginalImage)
    {
    }

    /// <summary>
    /// The largest crop this processor makes is always exactly Size, since every blob rectangle has
    /// that size.
    /// </summary>
    public override Size? MaxAreaCropSize => Size;

    [DataMember(Name = "className")]
    public string ClassName { get; set; } = null!;

    public override IList<ProcessingImageBuffer> Process(IImage originalImage,
        ProcessingImageBuffer imageBuffer)
    {
        if (originalImage == null) throw new ArgumentNullException(nameof(originalImage));
        if (imageBuffer == null) throw new ArgumentNullException(nameof(imageBuffer));

        try
        {
            LogManager.Logger.Debug("Process", null);

            // Only shape-extraction output carries contours, so any other kind of Output is
            // rejected here.
            if (imageBuffer.Output is not ShapeExtractionOutputData unitOutput) throw new NotImplementedException();

            var area = Size.Width * Size.Height;
            // Half the patch size moves each point from the patch centre to its top-left corner,
            // e.g. with 256x256 the point (300.7, 100.2) becomes (172.7, -27.8), which the int
            // cast truncates toward zero to (172, -27).
            var overlappingHalfWidth = Size.Width * 0.5;
            var overlappingHalfHeight = Size.Height * 0.5;

            //座標をずらし切り取り用の領域座標に座標を規定したBlobのリストを作成
            var blobs = unitOutput.ContourList.Contours
                .Where(a => a.IsEnabled)
                .SelectMany(a => GetContourPoints(a), (a, b) => new
                {
                    Contour = a,
                    AdjustedPoint = new Point((int) (b.X - overlappingHalfWidth),
                        (int) (b.Y - overlappingHalfHeight))
                })
                .Select(b => new Blob()
                {
                    Rect = new Rectangle(b.AdjustedPoint, Size),
                    Centroid = b.AdjustedPoint,
                    Area = area
                })
                .Cast<IBlob>()
                .ToList();
            if (!blobs.Any()) return new List<ProcessingImageBuffer>();

            //作成されたBlobをimageBuffer領域にクリッピングしBlobListを作成
            var blobList = new BlobList(blobs);
            // The original image's extent expressed in the buffer's own coordinates: a buffer at
            // (50, 40) sees the original starting at (-50, -40).
            var roi = new Rectangle(-imageBuffer.BoundingBox.X, -imageBuffer.BoundingBox.Y,
                originalImage.Width, originalImage.Height);
            blobList.CheckRect(roi);
            // Clipping can drop every blob, so this is checked again after the first empty test.
            if (!blobList.Blobs.Any()) return new List<ProcessingImageBuffer>();

            var rectangles = blobList.ToRectangles().ToList();

            //クリッピング領域にimageBufferが含まれているか
            var contains = CheckROIContainsImage(imageBuffer, rectangles);

            //輪郭の点列を含む二次元配列(スコアマップ)を作成
            var unitInputSize = new Size(imageBuffer.Image.Width, imageBuffer.Image.Height);
            // The score map is sized to the buffer image rather than the original, and it is
            // disposed when Process returns, after the crops have been built.
            using var unitScoreMap = unitOutput.ToScoreMap(unitInputSize);

            //BlobListから領域切り取りし、ProcessingImageBufferリストを作成
            var buffers = CreateProcessingImageBuffersFromBlobs(originalImage, imageBuffer, rectangles,
                contains, unitScoreMap, ClassName);

            LogManager.Logger.Debug("Completed", null);

            return buffers;
        }
        catch (Exception e)
        {
            LogManager.Logger.Error("An error occurred while otherwise processing.", e, false);
            throw;
        }
    }

    /// <summary>
    /// DataContract deserialization skips constructors and property initializers, so this restores
    /// the default of 1 before the stored values are applied.
    /// </summary>
    [OnDeserializing]
    private void Initialize(StreamingContext context)
    {
        OverlappingLimit = 1;
    }

    /// <summary>
    /// The contour is sampled into Steps points with no offset, so Steps sets how many patches each
    /// contour can produce.
    /// </summary>
    private IEnumerable<PointD> GetContourPoints(IContour contour)
    {
        return contour.Points.ToPoints(0, 0, Steps);
    }
}
