/*
 * Re-crops around the incoming buffer's own BoundingBox when an image classifier's best class is
 * one of the configured ClassNames. Process requires an IImageClassifierOutput on the buffer and
 * computes width, height and offset from Size, Offset and IsRotatingCoordinate, or from the buffer
 * image when SpecifySize is off. It then centres a rectangle on the buffer's box and crops it when
 * it overlaps the original image. The single result carries a new ImageClassifierOutput holding a
 * copy of the crop and the source scores. An inner try disposes partial images on failure, and an
 * outer try logs every failure, so errors from the inner block are logged twice.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Logging;
using System.Drawing;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Preprocessing;
/// <summary>
/// 切り抜き範囲の取得方法として、画像認識による分類を利用することを表す切り抜き方法の動作を定義するクラスです。
/// 前処理で切り抜いた画像に対し、再度切り抜きを行い、たとえば、文字を読む前に文字が含まれる領域を切り抜くのに有効です。
/// </summary>
[Serializable, DataContract]
public class CropClassifiedRectProcessor : CropProcessor
{
    #region フィールド変数宣言
    /// <summary>
    /// Serialized backing store for ClassNames; holds the class names that allow a crop.
    /// </summary>
    [DataMember(Name = "classNames")]
    private List<string> _ClassNames = new();
    #endregion
    #region フィールドプロパティ定義

    /// <summary>
    /// サイズを取得または設定を行います。
    /// </summary>
    [DataMember(Name = "size")]
    public Size Size { get; set; } = new(100, 100);
    #endregion

    #region インスタンス初期化
    /// <summary>
    /// 切り抜き範囲の取得方法として、画像認識による分類を利用することを表すクラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="isCropOriginalImage">元画像を切り抜き対象とするかどうか</param>
    public CropClassifiedRectProcessor(bool isCropOriginalImage)
        : base(CropType.ClassifiedRect, isCropOriginalImage)
    {

    }
    #endregion

    #region フィールドプロパティ定義
    /// <summary>
    /// 最大切り抜きサイズの取得を行います。
    /// </summary>
    public override Size? MaxAreaCropSize
    {
        // Reports Size only while SpecifySize is on; otherwise null means no fixed maximum crop
        // size.
        get
        {
            if (SpecifySize)
            {
                return Size;
            }
            return null;
        }
    }

    /// <summary>
    /// 対象となる分類名の取得または設定を行います。
    /// </summary>
    public IReadOnlyList<string>? ClassNames
    {
        get => _ClassNames;
        // Stores a new list built with ToList, so later changes to the caller's collection have no
        // effect; assigning null stores null, which makes the class filter below reject every
        // image.
        set => _ClassNames = value != null ? value.ToList() : null;
    }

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
        List<ProcessingImageBuffer> results = [];
        try
        {
            LogManager.Logger.Debug("画像を全部お手つきます。", null);
            // Unlike the aligned-rect processor, this check is inside the outer try, so a wrong
            // Output type is logged before it propagates.
            if (imageBuffer.Output is not IImageClassifierOutput outputData)
            {
                throw new NotImplementedException();
            }
            // Declared outside the inner try so its catch can dispose whichever image exists at
            // the moment of failure.
            IImage? maskImage = null;
            IImage? croppedImage = null;
            try
            {
                Rectangle originalRect = new(0, 0, originalImage.Width, originalImage.Height);
                int width = Size.Width;
                int height = Size.Height;
                int offX = Offset.X;
                int offY = Offset.Y;
                // Without a fixed size, the buffer image's dimensions are used and Offset is
                // ignored.
                if (SpecifySize == false)
                {
                    width = imageBuffer.Image.Width;
                    height = imageBuffer.Image.Height;
                    offX = 0;
                    offY = 0;
                }
                else if (IsRotatingCoordinate && imageBuffer.BoundingBox.Angle != 0)
                {
                    // Rotates Offset by the angle in radians and truncates; Offset (0, 10) at 90
                    // degrees gives offX (int)(-10) = -10 and offY (int)(about 6e-16) = 0.
                    double theta = imageBuffer.BoundingBox.Angle / 180d * Math.PI;
                    offX = (int)(Offset.X * Math.Cos(theta) - Offset.Y * Math.Sin(theta));
                    offY = (int)(Offset.X * Math.Sin(theta) + Offset.Y * Math.Cos(theta));
                }
                // The list check is an exact, case-sensitive string match; a null best class, null
                // ClassNames or a name not in the list leaves results empty.
                if (outputData.BestClassName != null && ClassNames?.Contains(outputData.BestClassName) == true)
                {
                    BoundingBox temp = new()
                    {
                        Angle = imageBuffer.BoundingBox.Angle
                    };
                    // Same centring as elsewhere: box (0, 0, 300, 200) with size 100x100 and
                    // offset (-10, 0) gives rectangle (90, 50, 100, 100).
                    temp.Rect = new(imageBuffer.BoundingBox.Rect.X + (imageBuffer.BoundingBox.Rect.Width - width) / 2 + offX, imageBuffer.BoundingBox.Rect.Y + (imageBuffer.BoundingBox.Rect.Height - height) / 2 + offY, width, height);
                    BoundingBox boundingBox = temp;
                    if (originalRect.IntersectsWith(boundingBox.Rect))
                    {
                        croppedImage = CreateCropImage(originalImage, imageBuffer, boundingBox, out _);
                        if (imageBuffer.IsMasked && imageBuffer.MaskImage != null)
                        {
                            maskImage = CreateCropMaskImage(imageBuffer, boundingBox);
                        }
                        // InputImage gets its own Clone of the crop, so the result's Image and the
                        // output's InputImage are separate image objects.
                        results.Add(new(croppedImage, true)
                        {
                            BoundingBox = boundingBox,
                            MaskImage = maskImage,
                            IsMasked = imageBuffer.IsMasked,
                            Output = new ImageClassifierOutput()
                            {
                                InputImage = croppedImage.Clone(),
                                Scores = outputData.Scores
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Cleans up partial images and any images already added to results before
                // rethrowing to the outer handler.
                LogManager.Logger.Error("[画像認識分類を介した切り抜き処理モジュールでエラーが発生しました。]", ex, false);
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
            // Logs again with the same message; this is the only log for failures raised before
            // the inner try, such as the type check.
            LogManager.Logger.Error("[画像認識分類を介した切り抜き処理モジュールでエラーが発生しました。]", ex, false);
            throw;
        }
    }
    #endregion
}
