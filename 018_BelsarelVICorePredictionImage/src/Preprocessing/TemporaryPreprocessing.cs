/*
 * Makes a separate preprocessed copy of each buffer's image without touching the buffer, applying
 * the configured steps in a fixed order: grayscale, integer-factor resize, per-channel CLAHE,
 * gamma, then the absolute difference from a template image. PreprocessImageTemp returns null when
 * no step is configured, so in that case callers go on with the original buffers. Otherwise each
 * key is a new image the caller must dispose, mapped back to the buffer it came from. The template
 * is loaded on the first difference and kept until Dispose, so one instance reuses it across
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using OpenCvSharp;

namespace Belsarel.VI.Core.Prediction.Image.Preprocessing;

/// <summary>
/// 予測前に領域画像へ一時的に施す前処理（グレースケール化、リサイズ、濃淡平坦化、ガンマ補正、テンプレートとの差分）
/// </summary>
public class TemporaryPreprocessing : IDisposable
{
    private readonly bool _IsGrayscale;
    private readonly int? _ResizeSize;
    private readonly int? _ApplyHistTileSize;
    private readonly bool _UseDifference;
    private readonly string _DifferenceTemplatePath;
    private readonly double? _Gamma;

    /// <summary>
    /// 差分に使うテンプレート画像（初回の前処理で読み込む）
    /// </summary>
    private IImage _DifferenceTemplateImage;

    /// <summary>
    /// 一時前処理の新しいインスタンスを生成する
    /// </summary>
    /// <param name="isGrayscale">グレースケール化する場合は true</param>
    /// <param name="resizeSize">正の場合はその倍率で縮小、負の場合はその絶対値の倍率で拡大、null または 0 の場合はリサイズしない</param>
    /// <param name="applyHistTileSize">濃淡平坦化（CLAHE）のタイル数、null の場合は平坦化しない</param>
    /// <param name="useDifference">テンプレート画像との差分をとる場合は true</param>
    /// <param name="differenceTemplatePath">差分に使うテンプレート画像のパス</param>
    /// <param name="gamma">ガンマ値、null の場合は補正しない</param>
    public TemporaryPreprocessing(bool isGrayscale, int? resizeSize, int? applyHistTileSize, bool useDifference, string differenceTemplatePath, double? gamma)
    {
        _IsGrayscale = isGrayscale;
        _ResizeSize = resizeSize;
        _ApplyHistTileSize = applyHistTileSize;
        _UseDifference = useDifference;
        _DifferenceTemplatePath = differenceTemplatePath;
        _Gamma = gamma;
    }

    /// <summary>
    /// いずれかの前処理を行うか否か
    /// </summary>
    private bool IsActive => _IsGrayscale || (_ResizeSize ?? 0) != 0 || _ApplyHistTileSize != null || _Gamma != null || _UseDifference;

    /// <summary>
    /// 各バッファの画像に前処理を施す
    /// </summary>
    /// <param name="preprocessingImageBuffersList">前処理済み画像バッファのリスト</param>
    /// <returns>前処理後の画像（呼び出し側が破棄する）と元のバッファの辞書。前処理を行わない場合は null</returns>
    public Dictionary<IImage, ProcessingImageBuffer> PreprocessImageTemp(List<ProcessingImageBuffer> preprocessingImageBuffersList)
    {
        if (preprocessingImageBuffersList == null)
        {
            throw new ArgumentNullException(nameof(preprocessingImageBuffersList));
        }
        // A null result, not an empty dictionary, signals that nothing was configured; an empty
        // list with active settings yields an empty dictionary.
        if (!IsActive)
        {
            return null;
        }

        var images = new Dictionary<IImage, ProcessingImageBuffer>();
        try
        {
            foreach (var buffer in preprocessingImageBuffersList)
            {
                images.Add(Preprocess(buffer.Image), buffer);
            }
        }
        catch
        {
            // Images made before the failure are owned by nobody else yet, so they are disposed
            // before rethrowing; the source buffers and their images are left untouched.
            foreach (var image in images.Keys)
            {
                image.Dispose();
            }
            throw;
        }
        return images;
    }

    /// <summary>
    /// 1 枚の画像に前処理を施した新しい画像を作る
    /// </summary>
    private IImage Preprocess(IImage source)
    {
        // Working on a clone keeps the buffer's image unchanged; GrayscaledImage, Resize and
        // GammaImage are called for their effect on this clone, and their results are not
        // assigned.
        IImage image = source.Clone();
        try
        {
            // Single-channel images skip the conversion.
            if (_IsGrayscale && image.ChannelNum != 1)
            {
                image.GrayscaledImage();
            }

            // Example: 4 shrinks 640x480 to 160x120, -2 grows it to 1280x960, and 3 on a 2x2 image
            // gives 0x0, which Math.Max raises to 1x1.
            if (_ResizeSize is int resizeSize && resizeSize != 0)
            {
                int width = resizeSize > 0 ? image.Width / resizeSize : image.Width * -resizeSize;
                int height = resizeSize > 0 ? image.Height / resizeSize : image.Height * -resizeSize;
                image.Resize(Math.Max(width, 1), Math.Max(height, 1), ResizeMode.Resize);
            }

            // CLAHE returns a new image, so the intermediate is disposed and replaced; the
            // difference step below swaps images the same way.
            if (_ApplyHistTileSize is int tileSize)
            {
                var equalized = CreateClaheImage(image, tileSize);
                image.Dispose();
                image = equalized;
            }

            if (_Gamma is double gamma)
            {
                image.GammaImage(gamma);
            }

            // The difference comes last because the template is fitted to the image's size and
            // channel count as they stand after every other step.
            if (_UseDifference)
            {
                var difference = CreateDifferenceImage(image);
                image.Dispose();
                image = difference;
            }
            return image;
        }
        catch
        {
            // At this point image is the clone or a later replacement, and in either case the only
            // reference to it, so it is disposed here.
            image.Dispose();
            throw;
        }
    }

    /// <summary>
    /// チャンネルごとに CLAHE で濃淡平坦化した画像を作る
    /// </summary>
    private static IImage CreateClaheImage(IImage image, int tileSize)
    {
        // Two bytes per element maps to 16-bit unsigned; any other element size is treated as
        // 8-bit.
        var depth = image.ElemSize1 == 2 ? MatType.CV_16U : MatType.CV_8U;
        // The pixel bytes are wrapped in a Mat of matching depth and channel count so that OpenCV
        // can split it into single-channel planes.
        using var source = Mat.FromPixelData(image.Height, image.Width, MatType.MakeType(depth, image.ChannelNum), image.ToDataBytes());
        using var clahe = Cv2.CreateCLAHE(40.0, new Size(tileSize, tileSize));
        var planes = Cv2.Split(source);
        try
        {
            foreach (var plane in planes)
            {
                // Each plane is equalized in place, so colour channels are handled independently
                // of one another.
                clahe.Apply(plane, plane);
            }
            using var merged = new Mat();
            Cv2.Merge(planes, merged);
            // The bit depth passed on is ElemSize1 * 8, for example 16 for a CV_16U image.
            return new OpenCvImage(merged.Data, image.ChannelNum, image.Height, image.Width, image.ElemSize1 * 8);
        }
        finally
        {
            // Split allocates one Mat per channel, and these are released even when Apply or Merge
            // throws.
            foreach (var plane in planes)
            {
                plane.Dispose();
            }
        }
    }

    /// <summary>
    /// テンプレート画像との差の絶対値の画像を作る。テンプレートは画像の大きさとチャンネル数に合わせる。
    /// </summary>
    private IImage CreateDifferenceImage(IImage image)
    {
        // The template is loaded once per instance, on the first image that needs it.
        if (_DifferenceTemplateImage == null)
        {
            var template = new OpenCvImage(_DifferenceTemplatePath);
            // An image with zero width or height is reported as a missing file; the field stays
            // null, so the next call tries to load it again.
            if (template.Width == 0 || template.Height == 0)
            {
                template.Dispose();
                throw new System.IO.FileNotFoundException(_DifferenceTemplatePath);
            }
            _DifferenceTemplateImage = template;
        }

        // The cached template is never changed; each call makes a resized copy, and ConvertChannel
        // adapts that copy to the image's channel count.
        using var fitted = _DifferenceTemplateImage.CreateResizedImage(image.Width, image.Height, ResizeMode.Resize);
        fitted.ConvertChannel(image.ChannelNum);

        // Saturating subtraction leaves zero where the other side is larger, so OR-ing both
        // directions gives |image - template|.
        var difference = image.CreateSubtractImage(fitted);
        using var reverse = fitted.CreateSubtractImage(image);
        difference.BitwiseOR(reverse);
        return difference;
    }

    /// <summary>
    /// テンプレート画像を破棄する
    /// </summary>
    public void Dispose()
    {
        // Only the template is owned here; images returned by PreprocessImageTemp stay with the
        // caller. Setting the field to null makes a second Dispose do nothing.
        _DifferenceTemplateImage?.Dispose();
        _DifferenceTemplateImage = null;
        GC.SuppressFinalize(this);
    }
}
