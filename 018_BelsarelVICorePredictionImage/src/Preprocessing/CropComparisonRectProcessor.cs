/*
 * Re-crops around the incoming buffer's BoundingBox depending on whether an ROI comparison marked
 * its region as enabled. Process requires a ROIComparisonOutputData, derives width, height and
 * offset from Size, Offset and IsRotatingCoordinate, or from the buffer image when SpecifySize is
 * off. It crops only when ComparisonBoundingBox exists and its IsEnabled differs from
 * IsInverseExtract. One result buffer is produced, holding a clone of the comparison output, when
 * the centred rectangle overlaps the original image. Nested try blocks dispose partial images and
 * log on failure, with the outer one also covering the type check.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI;
using System.Drawing;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Preprocessing;

/// <summary>
/// 切り抜き範囲の取得方法として、画像比較による切り取りを利用することを表す切り抜き方法の動作を定義するクラスです。
/// </summary>
[Serializable, DataContract]
public class CropComparisonRectProcessor : CropProcessor
{
    #region フィールドプロパティ定義
    /// <summary>
    /// 最大切り抜きサイズの取得を行います。
    /// </summary>
    public override Size? MaxAreaCropSize => SpecifySize ? Size : null;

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
    /// 判定を反転するかどうか
    /// </summary>
    [DataMember(Name = "isInverseExtract")]
    public bool IsInverseExtract { get; set; }
    /// <summary>
    /// サイズを取得または設定を行います。
    /// </summary>
    [DataMember(Name = "size")]
    public Size Size { get; set; } = new(100, 100);
    #endregion

    #region インスタンス初期化
    /// <summary>
    /// 切り抜き範囲の取得方法として、画像比較による切り取りを利用することを表すクラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="isCropOriginalImage">元画像を切り抜き対象とするかどうか</param>
    public CropComparisonRectProcessor(bool isCropOriginalImage)
        : base(CropType.ComparisonRect, isCropOriginalImage)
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
        if (originalImage == null)
        {
            throw new ArgumentNullException(nameof(originalImage));
        }
        if (imageBuffer == null)
        {
            throw new ArgumentNullException(nameof(imageBuffer));
        }
        // Returned empty whenever the comparison filter or the overlap test rejects the image.
        List<ProcessingImageBuffer> results = [];
        try
        {
            LogManager.Logger.Debug("画像を全部お手つきます。", null);
            // A wrong or null Output type throws inside the outer try, so it is logged once before
            // propagating.
            if (imageBuffer.Output is not ROIComparisonOutputData outputData)
            {
                throw new NotImplementedException();
            }
            // Declared outside the inner try so its catch can release whatever was already
            // created.
            IImage? maskImage = null;
            IImage? croppedImage = null;
            try
            {
                Rectangle originalRect = new(0, 0, originalImage.Width, originalImage.Height);
                int width = Size.Width;
                int height = Size.Height;
                int offX = Offset.X;
                int offY = Offset.Y;
                // Without a fixed size the crop matches the buffer image and Offset is dropped, so
                // the rectangle is centred exactly on the box.
                if (SpecifySize == false)
                {
                    width = imageBuffer.Image.Width;
                    height = imageBuffer.Image.Height;
                    offX = 0;
                    offY = 0;
                } else if (IsRotatingCoordinate && imageBuffer.BoundingBox.Angle != 0)
                {
                    // Rotates Offset by the buffer box's angle converted to radians, truncating
                    // each component toward zero.
                    double theta = imageBuffer.BoundingBox.Angle / 180d * Math.PI;
                    offX = (int)(Offset.X * Math.Cos(theta) - Offset.Y * Math.Sin(theta));
                    offY = (int)(Offset.X * Math.Sin(theta) + Offset.Y * Math.Cos(theta));
                }
                // IsInverseExtract flips the selection: when false, only enabled comparison boxes
                // are cropped; when true, only disabled ones are. A null ComparisonBoundingBox is
                // always skipped.
                if (outputData.ComparisonBoundingBox != null && outputData.ComparisonBoundingBox.IsEnabled != IsInverseExtract)
                {
                    BoundingBox temp = new()
                    {
                        Angle = imageBuffer.BoundingBox.Angle
                    };
                    // Centres on the buffer's box with integer division; box (10, 10, 50, 50) with
                    // size 100x100 gives X = 10 + (-50)/2 = -15, so the rectangle can start
                    // outside the image and still pass the overlap test.
                    temp.Rect = new(imageBuffer.BoundingBox.Rect.X + (imageBuffer.BoundingBox.Rect.Width - width) / 2 + offX, imageBuffer.BoundingBox.Rect.Y + (imageBuffer.BoundingBox.Rect.Height - height) / 2 + offY, width, height);
                    BoundingBox boundingBox = temp;
                    if (originalRect.IntersectsWith(boundingBox.Rect))
                    {
                        croppedImage = CreateCropImage(originalImage, imageBuffer, boundingBox, out _);
                        // The mask is cropped only when the buffer is masked and has a mask image;
                        // otherwise the result gets a null mask.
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
            }
            catch (Exception ex)
            {
                // Disposes the partial crop and mask and every image already in results, then
                // rethrows to the outer handler.
                LogManager.Logger.Error("[定義した範囲を介した切り抜き処理モジュールでエラーが発生しました。]", ex, false);
                maskImage?.Dispose();
                croppedImage?.Dispose();
                foreach (ProcessingImageBuffer result in results)
                {
                    result.Image?.Dispose();
                }
                throw;
            }
            LogManager.Logger.Debug("画像を全部お手つきました。", null);
            return results;
        }
        catch (Exception ex)
        {
            // Logs the same message a second time for inner failures, and once for failures
            // outside the inner try.
            LogManager.Logger.Error("[定義した範囲を介した切り抜き処理モジュールでエラーが発生しました。]", ex, false);
            throw;
        }
    }
    #endregion
}
