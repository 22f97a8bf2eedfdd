/*
 * Re-crops a region around the box found by an earlier alignment step, but only when that box's
 * angle passes a configurable window. Process reads the AlignmentOutputData on the incoming buffer
 * and checks Angle against MinAngle and MaxAngle, with IsOutRange choosing inside or outside. It
 * then builds a rectangle centred on the aligned box, sized either by Size plus Offset (the offset
 * optionally rotated by the angle) or by the buffer image's own size. If that rectangle overlaps
 * the original image, the base helpers CreateCropImage and CreateCropMaskImage produce one result
 * buffer. Otherwise the list comes back empty, and on any error every image created so far is
 * disposed before rethrowing.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;
using System.Drawing;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Preprocessing;

/// <summary>
/// 切り抜き範囲の取得方法として、推定後の水平垂線を利用することを表す切り抜き方法の動作を定義するクラスです。
/// 前処理で切り抜いた画像に対し、再度切り抜きを行い、たとえば、文字を読む前に文字が含まれる領域を切り抜くのに有効です。
/// </summary>
[Serializable, DataContract]
public class CropAlignedRectProcessor : CropProcessor
{
    #region フィールドプロパティ定義
    /// <summary>
    /// 最大切り抜きサイズの取得を行います。
    /// </summary>
    public override Size? MaxAreaCropSize => SpecifySize ? Size : null;

    /// <summary>
    /// 処理対象とする角度の下限の取得または設定を行います。
    /// </summary>
    [DataMember(Name = "minAngle")]
    public double MinAngle { get; set; }

    /// <summary>
    /// 処理対象とする角度の上限の取得または設定を行います。
    /// </summary>
    [DataMember(Name = "maxAngle")]
    public double MaxAngle { get; set; }

    /// <summary>
    /// 設定した角度の範囲外を処理するかどうかの値の取得または設定を行います。
    /// </summary>
    [DataMember(Name = "isOutRange")]
    public bool IsOutRange { get; set; }

    /// <summary>
    /// サイズを指定するかどうかの値の取得または設定を行います。
    /// </summary>
    [DataMember(Name = "specifySize")]
    public bool SpecifySize { get; set; }

    /// <summary>
    /// オフセットを取得または設定を行います。
    /// </summary>
    [DataMember(Name = "offset")]
    public Point Offset { get; set; }

    /// <summary>
    /// オフセットに回転を適用する場合はtrueを設定
    /// </summary>
    [DataMember(Name = "isRotatingCoordinate")]
    public bool IsRotatingCoordinate { get; set; }
    /// <summary>
    /// サイズを取得または設定を行います。
    /// </summary>
    [DataMember(Name = "size")]
    public Size Size { get; set; } = new(100, 100);
    #endregion

    #region インスタンス初期化
    /// <summary>
    /// 切り抜き範囲の取得方法として、推定後の垂線を利用することを表すクラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="isCropOriginalImage">元画像を切り抜き対象とするかどうか</param>
    public CropAlignedRectProcessor(bool isCropOriginalImage)
        : base(CropType.AlignedRect, isCropOriginalImage)
    {

    }
    #endregion

    #region 切り抜き処理
    /// <summary>
    /// 切り抜き処理を行います。
    /// </summary>
    /// <param name="originalImage">処理元の画像データ</param>
    /// <param name="imageBuffer">処理対象の画像の動作を定義するインスタンス</param>
    /// <returns>切り抜き処理結果を受け取ります</returns>
    /// <exception cref="ArgumentNullException"><paramref name="originalImage"/>の値がnullです。</exception>
    /// <exception cref="ArgumentNullException"><paramref name="imageBuffer"/>の値がnullです。</exception>
    /// <exception cref="NotImplementedException"><paramref name="imageBuffer"/>の値が本来あるべき正しい型ではありませんでした。</exception>
    public override IList<ProcessingImageBuffer> Process(IImage originalImage, ProcessingImageBuffer imageBuffer)
    {
        // Both arguments are checked before any logging or allocation, so a null input throws
        // ArgumentNullException and never reaches the error handler below.
        if (originalImage == null)
        {
            throw new ArgumentNullException(nameof(originalImage));
        }
        if (imageBuffer == null)
        {
            throw new ArgumentNullException(nameof(imageBuffer));
        }
        // Holds at most one buffer, since only one rectangle is built per call; returning it empty
        // is how every "skip this image" case is reported.
        List<ProcessingImageBuffer> results = [];
        LogManager.Logger.Debug("画像を全部お手つきます。", null);
        // This type check sits outside the try block, so a wrong or null Output throws
        // NotImplementedException without going through the error log or the disposal code below.
        if (imageBuffer.Output is not AlignmentOutputData outputData)
        {
            throw new NotImplementedException();
        }
        // Declared outside the try so the catch block can dispose whichever of the two images was
        // already created when the failure happened.
        IImage? maskImage = null;
        IImage? croppedImage = null;

        try
        {
            // A missing box from alignment is not an error; the caller simply gets no crop.
            if (outputData.BoundingBox == null)
            {
                return results;
            }
            double angle = outputData.BoundingBox.Angle;
            // With IsOutRange, angles strictly between the limits are rejected and the limits
            // themselves pass; for MinAngle -5 and MaxAngle 5, angle 3 is skipped while 5 and 10
            // are kept.
            if (IsOutRange)
            {
                if (angle > MinAngle && angle < MaxAngle)
                {
                    return results;
                }
            }
            else
            {
                // Without IsOutRange, the range is inclusive: with limits -5 and 5, both -5 and 5
                // are processed and 6 is skipped.
                if (angle < MinAngle || angle > MaxAngle)
                {
                    return results;
                }
            }
            // Used only for the overlap test, so the rectangle is compared against the full
            // original image, not the buffer image.
            Rectangle originalRect = new(0, 0, originalImage.Width, originalImage.Height);
            int width = Size.Width;
            int height = Size.Height;
            int offX = Offset.X;
            int offY = Offset.Y;
            // Without a fixed size, the crop takes the buffer image's dimensions and Offset is
            // ignored entirely, even when IsRotatingCoordinate is set.
            if (SpecifySize == false)
            {
                width = imageBuffer.Image.Width;
                height = imageBuffer.Image.Height;
                offX = 0;
                offY = 0;
            }
            else if (IsRotatingCoordinate && angle != 0)
            {
                // Converts degrees to radians and rotates the Offset vector by the box angle,
                // truncating toward zero; Offset (10, 0) at 90 degrees gives offX (int)(about
                // 6e-16) = 0 and offY 10.
                double theta = angle / 180d * Math.PI;
                offX = (int)(Offset.X * Math.Cos(theta) - Offset.Y * Math.Sin(theta));
                offY = (int)(Offset.X * Math.Sin(theta) + Offset.Y * Math.Cos(theta));
            }
            BoundingBox temp = new()
            {
                Angle = outputData.BoundingBox.Angle,
            };
            // Centres the new rectangle on the aligned box using integer division; box (50, 40,
            // 200, 100) with size 100x60 and no offset gives X = 50 + 100/2 = 100, Y = 40 + 40/2 =
            // 60.
            temp.Rect = new(outputData.BoundingBox.Rect.X + (outputData.BoundingBox.Rect.Width - width) / 2 + offX, outputData.BoundingBox.Rect.Y + (outputData.BoundingBox.Rect.Height - height) / 2 + offY, width, height);
            BoundingBox boundingBox = temp;
            // Any partial overlap is enough to crop; a rectangle lying wholly outside the original
            // image yields an empty list.
            if (originalRect.IntersectsWith(boundingBox.Rect))
            {
                croppedImage = CreateCropImage(originalImage, imageBuffer, boundingBox, out _);
                // The mask is cropped only when the buffer is flagged as masked and actually
                // carries a mask; otherwise the result's MaskImage stays null while IsMasked is
                // still copied.
                if (imageBuffer.IsMasked && imageBuffer.MaskImage != null)
                {
                    maskImage = CreateCropMaskImage(imageBuffer, boundingBox);
                }
                results.Add(new(croppedImage, true)
                {
                    BoundingBox = boundingBox,
                    MaskImage = maskImage,
                    IsMasked = imageBuffer.IsMasked,
                    Output = outputData.Clone()
                });
            }
        }
        catch (Exception ex)
        {
            // Disposes the partial images and any images already added to results, then rethrows
            // with the original stack trace so callers still see the failure.
            LogManager.Logger.Error("[水平垂線を介した切り抜き処理モジュールでエラーが発生しました。]", ex, false);
            maskImage?.Dispose();
            croppedImage?.Dispose();
            foreach (ProcessingImageBuffer result in results)
            {
                result.Image?.Dispose();
            }
            throw;
        }
        // Reached only on the path that builds a rectangle or fails the overlap test; the early
        // returns above skip this log.
        LogManager.Logger.Debug("画像を全部お手つきました。", null);
        return results;
    }
    #endregion
}
