/*
 * Wraps one OpenCV Mat behind IImage and carries out every image operation with OpenCvSharp calls.
 * Methods without a Create prefix change this image, either by writing into _Mat or by building a
 * new Mat and swapping it in through Set, which disposes the old one. Create methods return a new
 * OpenCvImage that owns a fresh Mat, and several of them clone through CreateWith and then run the
 * in-place variant. Every IImage argument must also be an OpenCvImage, because GetMat throws
 * otherwise. Thresholds arrive on a 0–1 scale and Level turns them into pixel values from the
 * element size.
 */
using System.Runtime.InteropServices;
using OpenCvSharp;
using DPoint = System.Drawing.Point;
using DRectangle = System.Drawing.Rectangle;
using DColor = System.Drawing.Color;
using DSize = System.Drawing.Size;

namespace Belsarel.VI.Core.Data.OpenCv;

/// <summary>
/// OpenCVの<see cref="Mat"/>を持つ画像
/// </summary>
public class OpenCvImage : IImage
{
    #region Field

    /// <summary>
    /// The only state. After construction it is replaced only through Set, while many methods also
    /// write into it directly.
    /// </summary>
    private Mat _Mat;

    #endregion

    #region Property

    /// <summary>
    /// Each instance gets a new GUID as 32 hex digits without hyphens, so a clone has its own Id.
    /// </summary>
    public string Id { get; } = Guid.NewGuid().ToString("N");

    /// <summary>
    /// OpenCV stores rows first, so Width maps to Cols and Height to Rows; the constructors below
    /// pass height before width for the same reason.
    /// </summary>
    public int Width => _Mat.Cols;

    public int Height => _Mat.Rows;

    /// <summary>
    /// Paste methods use this count to convert a source to this image's channel layout before
    /// copying.
    /// </summary>
    public int ChannelNum => _Mat.Channels();

    /// <summary>
    /// Bytes in one channel element: 1 for 8-bit, 2 for 16-bit, 4 for 32-bit float and 8 for 64-bit
    /// float. Level chooses its threshold scale from it.
    /// </summary>
    public int ElemSize1 => (int)_Mat.ElemSize1();

    /// <summary>画像を読み込めたか</summary>
    public bool IsValid => !_Mat.Empty();

    public IntPtr Data
    {
        get
        {
            // A view such as a FastCrop result can have gaps between rows. Cloning gives a packed
            // copy, so the pointer covers exactly DataSize bytes. The swap also ends any pixel
            // sharing with a parent image.
            if (!_Mat.IsContinuous()) Set(_Mat.Clone());
            return _Mat.Data;
        }
    }

    /// <summary>
    /// Pixel count times bytes per pixel over all channels; for example 640×480 at 8-bit with 3
    /// channels gives 307200 × 3 = 921600.
    /// </summary>
    public int DataSize => (int)(_Mat.Total() * _Mat.ElemSize());

    #endregion

    #region Constructor

    /// <summary>
    /// 画像ファイルを読み込む（グレースケールは1チャンネル、カラーはBGRの3チャンネル、ビット深度は保つ）。読めなければ空の画像
    /// </summary>
    public OpenCvImage(string filePath)
    {
        // AnyDepth keeps 16-bit files at 16 bits and AnyColor keeps grayscale files at 1 channel.
        // An unreadable file gives an empty Mat, which IsValid reports as false.
        _Mat = Cv2.ImRead(filePath, ImreadModes.AnyDepth | ImreadModes.AnyColor);
    }

    /// <summary>
    /// 符号化された画像（PNG・JPEG等）を復号する。復号できなければ空の画像
    /// </summary>
    public OpenCvImage(byte[] encodedImage) : this(encodedImage, false) { }

    /// <summary>
    /// 符号化された画像を復号する
    /// </summary>
    /// <param name="encodedImage">符号化された画像</param>
    /// <param name="isColor">trueならBGRの3チャンネルに揃える</param>
    public OpenCvImage(byte[] encodedImage, bool isColor)
    {
        // Null or zero-length input yields an empty Mat without calling ImDecode.
        _Mat = encodedImage == null || encodedImage.Length == 0
            ? new Mat()
            : Cv2.ImDecode(encodedImage, isColor ? ImreadModes.Color : ImreadModes.AnyDepth | ImreadModes.AnyColor);
    }

    /// <summary>
    /// 画素データをコピーして作る（ポインタは呼び出し後に解放してよい）
    /// </summary>
    /// <param name="data">行の詰め物の無い画素データ</param>
    /// <param name="channelCount">チャンネル数</param>
    /// <param name="height">高さ</param>
    /// <param name="width">幅</param>
    /// <param name="imageDepth">1要素のビット数（8・16は符号なし整数、32・64は浮動小数点）</param>
    public OpenCvImage(IntPtr data, int channelCount, int height, int width, int imageDepth)
    {
        // Bits per element become an OpenCV depth; for example 16 with 3 channels gives CV_16UC3.
        // Any other value throws before a Mat exists.
        var depth = imageDepth switch
        {
            8 => MatType.CV_8U,
            16 => MatType.CV_16U,
            32 => MatType.CV_32F,
            64 => MatType.CV_64F,
            _ => throw new ArgumentOutOfRangeException(nameof(imageDepth)),
        };
        // FromPixelData only wraps the caller's memory, and Clone makes an owned copy, so the
        // wrapper can be disposed and the pointer freed afterwards. Rows are read as exactly width
        // × channels × element bytes long.
        using var wrapper = Mat.FromPixelData(height, width, MatType.MakeType(depth, channelCount), data);
        _Mat = wrapper.Clone();
    }

    /// <summary>
    /// ビットマップの画素をコピーして作る（8bppインデックスは1チャンネル、他はBGRの3チャンネル）
    /// </summary>
    public OpenCvImage(System.Drawing.Bitmap bitmap)
    {
        if (bitmap == null) throw new ArgumentNullException(nameof(bitmap));
        // An 8bpp indexed bitmap is treated as gray, so its raw index bytes are copied and the
        // palette is ignored. Every other format is requested from LockBits as 24bppRgb, which
        // stores bytes in B, G, R order like OpenCV and drops alpha.
        var gray = bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed;
        var format = gray ? bitmap.PixelFormat : System.Drawing.Imaging.PixelFormat.Format24bppRgb;
        var data = bitmap.LockBits(new DRectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, format);
        try
        {
            // Passing data.Stride skips the padding that GDI+ adds at the end of each row. Clone
            // copies into owned memory before UnlockBits releases the locked buffer in the finally
            // block.
            using var wrapper = Mat.FromPixelData(bitmap.Height, bitmap.Width, gray ? MatType.CV_8UC1 : MatType.CV_8UC3, data.Scan0, data.Stride);
            _Mat = wrapper.Clone();
        }
        finally
        {
            bitmap.UnlockBits(data);
        }
    }

    /// <summary>
    /// 全画素0の8ビット画像を作る
    /// </summary>
    public OpenCvImage(int width, int height, int channels)
    {
        _Mat = new Mat(height, width, MatType.CV_8UC(channels), Scalar.All(0));
    }

    /// <summary>
    /// Takes ownership of the given Mat without copying it; callers pass a Mat that they create for
    /// this purpose and do not keep.
    /// </summary>
    private OpenCvImage(Mat mat)
    {
        _Mat = mat;
    }

    /// <summary>全画素0の8ビット画像を作る</summary>
    public static IImage CreateZeroedImage(DSize size, int channelNum) => new OpenCvImage(size.Width, size.Height, channelNum);

    /// <summary>全画素が指定の値の8ビット1チャンネル画像を作る</summary>
    public static IImage CreateGrayRectangle(int width, int height, int value)
        => new OpenCvImage(new Mat(height, width, MatType.CV_8UC1, Scalar.All(value)));

    /// <summary>全画素が指定の値の8ビット1チャンネル画像を作る</summary>
    public static IImage CreateGrayRectangle(DSize size, int value) => CreateGrayRectangle(size.Width, size.Height, value);

    #endregion

    #region Helper

    /// <summary>画像の<see cref="Mat"/>（<see cref="OpenCvImage"/>以外は不可）</summary>
    internal static Mat GetMat(IImage image)
        => image is OpenCvImage openCvImage ? openCvImage._Mat : throw new ArgumentException("OpenCvImage is required.", nameof(image));

    /// <summary>色をBGRAの<see cref="Scalar"/>にする</summary>
    internal static Scalar ToScalar(DColor color) => new(color.B, color.G, color.R, color.A);

    /// <summary>色を、チャンネル数に合わせた<see cref="Scalar"/>にする（1チャンネルは輝度）</summary>
    private static Scalar ToScalar(DColor color, int channels)
        => channels == 1 ? Scalar.All(0.299 * color.R + 0.587 * color.G + 0.114 * color.B) : ToScalar(color);

    /// <summary>
    /// Copies the fields one to one without clipping to the image.
    /// </summary>
    private static Rect ToRect(DRectangle rect) => new(rect.X, rect.Y, rect.Width, rect.Height);

    /// <summary>保持する<see cref="Mat"/>を置き換え、元を破棄する</summary>
    private void Set(Mat mat)
    {
        // Guards against disposing the Mat that is being installed.
        if (ReferenceEquals(mat, _Mat)) return;
        // The new Mat is installed before the old one is disposed, so _Mat never refers to a
        // disposed Mat.
        var old = _Mat;
        _Mat = mat;
        old.Dispose();
    }

    /// <summary>同じ処理をした新しい画像を作る</summary>
    private IImage CreateWith(Action<OpenCvImage> action)
    {
        // The clone absorbs the action's in-place changes, so this image stays untouched.
        var clone = new OpenCvImage(_Mat.Clone());
        try
        {
            action(clone);
            return clone;
        }
        catch
        {
            // If the action throws, the half-built clone is disposed before rethrowing, so its Mat
            // is not leaked.
            clone.Dispose();
            throw;
        }
    }

    /// <summary>チャンネル数を変えた<see cref="Mat"/>を作る</summary>
    private static Mat ConvertChannel(Mat mat, int channelNum)
    {
        // Picks a conversion code from the (current, wanted) channel pair; for example (4, 1) uses
        // BGRA2GRAY. Equal counts need no conversion, and any other pair, such as 2 channels or a
        // target of 2, throws.
        var code = (mat.Channels(), channelNum) switch
        {
            (1, 3) => ColorConversionCodes.GRAY2BGR,
            (1, 4) => ColorConversionCodes.GRAY2BGRA,
            (3, 1) => ColorConversionCodes.BGR2GRAY,
            (3, 4) => ColorConversionCodes.BGR2BGRA,
            (4, 1) => ColorConversionCodes.BGRA2GRAY,
            (4, 3) => ColorConversionCodes.BGRA2BGR,
            var (from, to) when from == to => (ColorConversionCodes?)null,
            _ => throw new ArgumentOutOfRangeException(nameof(channelNum)),
        };
        // Even without a conversion it returns a copy, so every caller owns the result and can
        // dispose it or hand it to Set.
        if (code == null) return mat.Clone();
        var result = new Mat();
        Cv2.CvtColor(mat, result, code.Value);
        return result;
    }

    /// <summary>8ビット1チャンネルのマスクを作る（0でない画素が255）</summary>
    private static Mat ToMask(IImage mask)
    {
        // The mask is reduced to gray first, so any pixel whose gray value is nonzero counts as
        // selected; for example a gray value of 3 becomes 255.
        using var gray = ConvertChannel(GetMat(mask), 1);
        var result = new Mat();
        Cv2.Compare(gray, Scalar.All(0), result, CmpTypes.NE);
        return result;
    }

    /// <summary>画素の値域を1とした閾値を画素値にする（8ビットは255倍、16ビットは65535倍、浮動小数点はそのまま）</summary>
    private double Level(double threshold) => threshold * (ElemSize1 switch { 1 => 255, 2 => 65535, _ => 1 });

    /// <summary>閾値より大きい画素を255とした8ビット1チャンネルの画像を作る</summary>
    private Mat Binarize(double threshold)
    {
        // For an 8-bit image with threshold 0.5, Level gives 127.5, so pixel 128 becomes 255 and
        // pixel 127 becomes 0. Binarize(0) keeps every nonzero pixel.
        using var gray = ConvertChannel(_Mat, 1);
        var result = new Mat();
        Cv2.Compare(gray, Scalar.All(Level(threshold)), result, CmpTypes.GT);
        return result;
    }

    /// <summary>ヒストグラム（各階級、最大度数を255に正規化）を求める</summary>
    internal static byte[] CalcHistogram(IImage image, int channel, IImage maskImage, int upper)
    {
        // An empty Mat tells CalcHist to use no mask.
        using var mask = maskImage == null ? new Mat() : ToMask(maskImage);
        using var hist = new Mat();
        // Uses 256 bins over [0, upper) for one channel. With upper 256 on an 8-bit image each
        // value gets its own bin; with upper 65536 on a 16-bit image each bin spans 256 values.
        Cv2.CalcHist(new[] { GetMat(image) }, new[] { channel }, mask, hist, 1, new[] { 256 }, new[] { new Rangef(0, upper) });
        // Scales bins so the fullest one is 255, and a bin with half its count gives 127.5, which
        // rounds to 128. When every count is 0 (for example, all pixels masked out), it returns
        // all zeros instead of dividing by zero.
        Cv2.MinMaxLoc(hist, out double _, out double max);
        return Enumerable.Range(0, 256).Select(i => max == 0 ? (byte)0 : (byte)Math.Round(hist.At<float>(i) * 255 / max)).ToArray();
    }

    /// <summary>
    /// 矩形（中心周りに角度回転）の内側の座標を画像座標へ写す変換行列
    /// </summary>
    private static Mat RotationMatrix(Rect rect, double angle)
    {
        // The matrix maps a point (u, v) inside the rectangle to the image by rotating around the
        // rectangle's centre. At angle 0 with rect (10, 20, 100, 50) it reduces to [1 0 10; 0 1
        // 20], a plain shift. A positive angle turns the u axis counterclockwise as seen on
        // screen, where y points down.
        var rad = angle * Math.PI / 180.0;
        var (cos, sin) = (Math.Cos(rad), Math.Sin(rad));
        var (cx, cy) = (rect.X + rect.Width / 2.0, rect.Y + rect.Height / 2.0);
        var (dx, dy) = (rect.X - cx, rect.Y - cy);
        var m = new Mat(2, 3, MatType.CV_64FC1);
        m.Set(0, 0, cos); m.Set(0, 1, sin); m.Set(0, 2, cx + cos * dx + sin * dy);
        m.Set(1, 0, -sin); m.Set(1, 1, cos); m.Set(1, 2, cy - sin * dx + cos * dy);
        return m;
    }

    /// <summary>回転付き矩形の中身を矩形の向きに起こした<see cref="Mat"/>（画像外は0）を作る</summary>
    private Mat CropRotated(Rect rect, double angle)
    {
        // Pre-filled with 0, so parts of the rectangle outside the image stay 0.
        var result = new Mat(rect.Height, rect.Width, _Mat.Type(), Scalar.All(0));
        if (angle == 0.0)
        {
            // Without rotation only the overlap is copied; for example rect (-10, -10, 50, 50) on
            // a 100×100 image copies (0, 0, 40, 40) into the result at (10, 10).
            var inside = rect.Intersect(new Rect(0, 0, Width, Height));
            if (inside.Width > 0 && inside.Height > 0)
            {
                using var src = new Mat(_Mat, inside);
                using var dst = new Mat(result, new Rect(inside.X - rect.X, inside.Y - rect.Y, inside.Width, inside.Height));
                src.CopyTo(dst);
            }
            return result;
        }
        using var m = RotationMatrix(rect, angle);
        // WarpInverseMap tells OpenCV that m already maps output to source, so each output pixel
        // is sampled at m(u, v) with bilinear interpolation.
        Cv2.WarpAffine(_Mat, result, m, result.Size(), InterpolationFlags.Linear | InterpolationFlags.WarpInverseMap, BorderTypes.Constant, Scalar.All(0));
        return result;
    }

    /// <summary>ResizeModeをOpenCVの補間方法にする</summary>
    private static InterpolationFlags ToInterpolation(ResizeMode mode) => mode switch
    {
        ResizeMode.Nearest => InterpolationFlags.Nearest,
        ResizeMode.Bicubic => InterpolationFlags.Cubic,
        ResizeMode.Area => InterpolationFlags.Area,
        _ => InterpolationFlags.Linear,
    };

    /// <summary>
    /// Always returns a new Mat owned by the caller.
    /// </summary>
    private static Mat Resized(Mat mat, int width, int height, ResizeMode mode)
    {
        var result = new Mat();
        // Every mode other than KeepAspectRatio stretches the image to exactly width × height.
        if (mode != ResizeMode.KeepAspectRatio)
        {
            Cv2.Resize(mat, result, new Size(width, height), 0, 0, ToInterpolation(mode));
            return result;
        }
        // Keeping the aspect ratio means scaling by the smaller ratio and padding the rest with
        // zeros. For example, 200×100 fitted into 100×100 gives scale 0.5 and 100×50, with 25 rows
        // above and 25 below. An odd leftover puts the extra pixel at the bottom or right.
        var scale = Math.Min((double)width / mat.Cols, (double)height / mat.Rows);
        // Keeps at least one pixel in each direction.
        var w = Math.Max((int)Math.Round(mat.Cols * scale), 1);
        var h = Math.Max((int)Math.Round(mat.Rows * scale), 1);
        using var scaled = new Mat();
        // Uses area averaging when shrinking and bilinear interpolation when enlarging.
        Cv2.Resize(mat, scaled, new Size(w, h), 0, 0, scale < 1 ? InterpolationFlags.Area : InterpolationFlags.Linear);
        var left = (width - w) / 2;
        var top = (height - h) / 2;
        Cv2.CopyMakeBorder(scaled, result, top, height - h - top, left, width - w - left, BorderTypes.Constant, Scalar.All(0));
        return result;
    }

    #endregion

    #region Copy / Crop / Paste

    /// <summary>
    /// Deep copy of the pixels into a new image with a new Id.
    /// </summary>
    public IImage Clone() => new OpenCvImage(_Mat.Clone());

    /// <summary>
    /// Unrotated crop with zero-fill: the result always has the rectangle's size, even when the
    /// rectangle extends beyond the image.
    /// </summary>
    public IImage Crop(DRectangle rect) => new OpenCvImage(CropRotated(ToRect(rect), 0.0));

    public IImage Crop(int x, int y, int width, int height) => Crop(new DRectangle(x, y, width, height));

    public IImage FastCrop(IBoundingBox boundingBox)
    {
        var rect = ToRect(boundingBox.Rect);
        // When the box is unrotated, non-empty and fully inside the image, the result is an OpenCV
        // view over this image's pixels with no copy. Writes through either image's existing Mat
        // then show in the other. Otherwise it falls back to a copying crop.
        return boundingBox.Angle == 0.0 && rect == rect.Intersect(new Rect(0, 0, Width, Height)) && rect.Width > 0 && rect.Height > 0
            ? new OpenCvImage(new Mat(_Mat, rect))
            : new OpenCvImage(CropRotated(rect, boundingBox.Angle));
    }

    /// <summary>
    /// Uses roi.Angle as given.
    /// </summary>
    public IImage CropRotatedRect(IBoundingBox roi) => new OpenCvImage(CropRotated(ToRect(roi.Rect), roi.Angle));

    /// <summary>
    /// This overload negates angle, so angle 30 here crops the same as an IBoundingBox whose Angle
    /// is -30.
    /// </summary>
    public IImage CropRotatedRect(int x, int y, int width, int height, double angle)
        => new OpenCvImage(CropRotated(new Rect(x, y, width, height), -angle));

    public IImage CreateRotatedImage(IBoundingBox boundingBox, bool keepSize)
    {
        // Copied into a BoundingBox so that its GetRotatedRectangle can be used.
        var box = new BoundingBox { Rect = boundingBox.Rect, Angle = boundingBox.Angle };
        // With keepSize the canvas has the box's own size; otherwise it has the size of the
        // rectangle that GetRotatedRectangle returns.
        var outer = keepSize ? box.Rect : box.GetRotatedRectangle();
        // This image is stretched to the box size unless it already has that size.
        using var content = _Mat.Cols == box.Width && _Mat.Rows == box.Height ? _Mat.Clone() : Resized(_Mat, box.Width, box.Height, ResizeMode.Default);
        var result = new OpenCvImage(new Mat(outer.Height, outer.Width, _Mat.Type(), Scalar.All(0)));
        // The content goes onto the zeroed canvas at the box position relative to the canvas
        // origin, rotated by the box angle.
        result.PasteRotated(content, box.X - outer.X, box.Y - outer.Y, box.Angle);
        return result;
    }

    public void PasteImage(IImage image, int x, int y)
    {
        // The source is converted to this image's channel count, and unsupported pairs throw.
        using var src = ConvertChannel(GetMat(image), ChannelNum);
        var target = new Rect(x, y, src.Cols, src.Rows).Intersect(new Rect(0, 0, Width, Height));
        // If nothing overlaps, this image is left unchanged.
        if (target.Width <= 0 || target.Height <= 0) return;
        // Takes the matching part of the source; for example x = -5 makes target.X 0, so copying
        // starts at source column 5.
        using var from = new Mat(src, new Rect(target.X - x, target.Y - y, target.Width, target.Height));
        using var to = new Mat(_Mat, target);
        // Because the destination view already has the right size and type, ConvertTo writes into
        // this image's memory. A deeper source, such as 16-bit into 8-bit, saturates at the
        // maximum value.
        from.ConvertTo(to, _Mat.Type());
    }

    public void PasteImage(IImage image, IImage mask)
    {
        using var src = ConvertChannel(GetMat(image), ChannelNum);
        using var m = ToMask(mask);
        // Copies only where the mask is nonzero, at the same positions, and leaves every other
        // pixel as it was.
        src.CopyTo(_Mat, m);
    }

    public void PasteRotatedImage(IImage image, int x, int y, double angle)
    {
        using var src = ConvertChannel(GetMat(image), ChannelNum);
        PasteRotated(src, x, y, angle);
    }

    private void PasteRotated(Mat src, int x, int y, double angle)
    {
        // The transform places the source's rectangle at (x, y) and rotates it around its own
        // centre.
        using var m = RotationMatrix(new Rect(x, y, src.Cols, src.Rows), angle);
        using var warped = new Mat();
        using var mask = new Mat();
        // An all-255 image of the source's shape marks the area that the warped source covers.
        using var ones = new Mat(src.Rows, src.Cols, MatType.CV_8UC1, Scalar.All(255));
        // Without WarpInverseMap OpenCV inverts m itself, so the source lands rotated on a canvas
        // the size of this image.
        Cv2.WarpAffine(src, warped, m, _Mat.Size(), InterpolationFlags.Linear, BorderTypes.Constant, Scalar.All(0));
        // Nearest interpolation keeps the warped mask strictly 0 or 255 at its edges.
        Cv2.WarpAffine(ones, mask, m, _Mat.Size(), InterpolationFlags.Nearest, BorderTypes.Constant, Scalar.All(0));
        // The copy goes through the coverage mask, not through nonzero pixels, so black pixels
        // inside the source are pasted too, and pixels outside it keep their values.
        warped.CopyTo(_Mat, mask);
    }

    /// <summary>
    /// Thickness -1 fills the rectangle. A 1-channel image gets the color's luminance; for example
    /// pure red becomes 0.299 × 255 ≈ 76.2.
    /// </summary>
    public void DrawRect(DRectangle rect, DColor color)
        => Cv2.Rectangle(_Mat, ToRect(rect), ToScalar(color, ChannelNum), -1);

    #endregion

    #region Color

    /// <summary>
    /// Replaces this image with a 1-channel copy through Set.
    /// </summary>
    public void GrayscaledImage() => Set(ConvertChannel(_Mat, 1));

    public IImage CreateGrayscaledImage() => new OpenCvImage(ConvertChannel(_Mat, 1));

    /// <summary>
    /// The image is first brought to 3-channel BGR so gray and BGRA input also work; for 8-bit
    /// images OpenCV stores hue as 0–179.
    /// </summary>
    public IImage CreateHSVImage()
    {
        using var bgr = ConvertChannel(_Mat, 3);
        var result = new Mat();
        Cv2.CvtColor(bgr, result, ColorConversionCodes.BGR2HSV);
        return new OpenCvImage(result);
    }

    public void ConvertChannel(int channelNum) => Set(ConvertChannel(_Mat, channelNum));

    /// <summary>
    /// Bgr and Raw return a full copy. Blue takes channel 0, Green channel 1, and every other value
    /// channel 2.
    /// </summary>
    public IImage CreateSplitImage(ColorType color)
    {
        if (color is ColorType.Bgr or ColorType.Raw) return Clone();
        var result = new Mat();
        Cv2.ExtractChannel(_Mat, result, color switch { ColorType.Blue => 0, ColorType.Green => 1, _ => 2 });
        return new OpenCvImage(result);
    }

    /// <summary>
    /// Each plane becomes a separate image that the caller must dispose.
    /// </summary>
    public IList<IImage> Split() => Cv2.Split(_Mat).Select(m => (IImage)new OpenCvImage(m)).ToList();

    /// <summary>
    /// Every pixel is set to the per-channel mean, stored in this image's type, so 8-bit results
    /// are rounded.
    /// </summary>
    public IImage CreateMeanImage() => new OpenCvImage(new Mat(_Mat.Size(), _Mat.Type(), Cv2.Mean(_Mat)));

    /// <summary>
    /// The table is 255 × (i / 255)^(1 / gamma), rounded and clamped. With gamma 2, i = 64 gives
    /// 255 × 0.501 ≈ 127.75, which becomes 128, so gamma above 1 brightens.
    /// </summary>
    public void GammaImage(double gamma)
        => LUT(Enumerable.Range(0, 256).Select(i => (byte)Math.Clamp(Math.Round(Math.Pow(i / 255.0, 1.0 / gamma) * 255.0), 0, 255)).ToArray());

    public void LUT(byte[] table)
    {
        // The table must hold 256 entries and is applied to every channel in place.
        using var lut = Mat.FromPixelData(1, 256, MatType.CV_8UC1, table);
        Cv2.LUT(_Mat, lut, _Mat);
    }

    /// <summary>
    /// Type -1 keeps the depth, and each value becomes contrast × value + brightness, saturated;
    /// for example 8-bit 200 × 1.5 + 10 = 310 becomes 255.
    /// </summary>
    public void ConvertBrightnessAndContrast(double contrast, double brightness) => _Mat.ConvertTo(_Mat, -1, contrast, brightness);

    public void EqualizeHistImage()
    {
        // Each channel is equalized on its own, because EqualizeHist takes single-channel 8-bit
        // input, then merged back into _Mat. The planes are disposed after merging.
        var planes = Cv2.Split(_Mat);
        foreach (var plane in planes) Cv2.EqualizeHist(plane, plane);
        Cv2.Merge(planes, _Mat);
        foreach (var plane in planes) plane.Dispose();
    }

    public IImage CreateEqualizeHistGrayImage()
    {
        // Works on an owned gray copy, so this image is unchanged and the copy goes directly to
        // the new image.
        var gray = ConvertChannel(_Mat, 1);
        Cv2.EqualizeHist(gray, gray);
        return new OpenCvImage(gray);
    }

    #endregion

    #region Filter

    /// <summary>
    /// The kernel is square; OpenCV needs an odd, positive size and derives sigma from the size
    /// when sigma is 0.
    /// </summary>
    public void GaussianFilter(int kernelSize, double sigma) => Cv2.GaussianBlur(_Mat, _Mat, new Size(kernelSize, kernelSize), sigma);

    public void MedianFilter(int kernelSize) => Cv2.MedianBlur(_Mat, _Mat, kernelSize);

    public void Blur(int kernelSize) => Cv2.Blur(_Mat, _Mat, new Size(kernelSize, kernelSize));

    /// <summary>
    /// The call passes sigmaColor before sigmaSpace, as Cv2.BilateralFilter expects. The result
    /// goes to a separate Mat that Set swaps in.
    /// </summary>
    public void BilateralFilter(int d, double sigmaSpace, double sigmaColor)
    {
        var result = new Mat();
        Cv2.BilateralFilter(_Mat, result, d, sigmaColor, sigmaSpace);
        Set(result);
    }

    /// <summary>
    /// The second derivative goes to 16-bit signed so negative responses survive; ConvertScaleAbs
    /// then takes absolute values and saturates to 8-bit, so _Mat becomes 8-bit.
    /// </summary>
    public void LaplacianFilter(int kernelSize)
    {
        using var derivative = new Mat();
        Cv2.Laplacian(_Mat, derivative, MatType.CV_16S, kernelSize);
        Cv2.ConvertScaleAbs(derivative, _Mat);
    }

    /// <summary>
    /// Same 16-bit signed intermediate as the Laplacian, with the same 8-bit result.
    /// </summary>
    public void SobelFilter(int xOrder, int yOrder, int kernelSize)
    {
        using var derivative = new Mat();
        Cv2.Sobel(_Mat, derivative, MatType.CV_16S, xOrder, yOrder, kernelSize);
        Cv2.ConvertScaleAbs(derivative, _Mat);
    }

    /// <summary>
    /// kx responds to horizontal change and ky to vertical change.
    /// </summary>
    public void PrewittFilter()
    {
        using var kx = Mat.FromPixelData(3, 3, MatType.CV_32FC1, new float[] { -1, 0, 1, -1, 0, 1, -1, 0, 1 });
        using var ky = Mat.FromPixelData(3, 3, MatType.CV_32FC1, new float[] { -1, -1, -1, 0, 0, 0, 1, 1, 1 });
        using var gx = new Mat();
        using var gy = new Mat();
        Cv2.Filter2D(_Mat, gx, MatType.CV_16S, kx);
        Cv2.Filter2D(_Mat, gy, MatType.CV_16S, ky);
        using var ax = new Mat();
        using var ay = new Mat();
        Cv2.ConvertScaleAbs(gx, ax);
        Cv2.ConvertScaleAbs(gy, ay);
        // The two absolute gradients add with saturation; for example 200 + 100 gives 255.
        Cv2.Add(ax, ay, _Mat);
    }

    public void UnSharpMaskingFilter(int k)
    {
        using var blur = new Mat();
        Cv2.GaussianBlur(_Mat, blur, new Size(5, 5), 0);
        // Computes (1 + k) × pixel − k × blur; with k = 1, pixel 100 and blur 80 the result is
        // 120.
        Cv2.AddWeighted(_Mat, 1 + k, blur, -k, 0, _Mat);
    }

    #endregion

    #region Threshold

    /// <summary>
    /// The maximum value Level(1) is the full range of the type (255, 65535 or 1.0); for example
    /// threshold 0.5 on a 16-bit image gives 32767.5. Color images are thresholded per channel.
    /// </summary>
    public void Threshold(double threshold, bool inverse = false)
        => Cv2.Threshold(_Mat, _Mat, Level(threshold), Level(1), inverse ? ThresholdTypes.BinaryInv : ThresholdTypes.Binary);

    public void ThresholdAuto(bool inverse)
    {
        var gray = ConvertChannel(_Mat, 1);
        // Otsu picks the threshold itself, so the 0 passed here is ignored. It runs on a gray
        // copy, so this image becomes 1-channel.
        Cv2.Threshold(gray, gray, 0, 255, (inverse ? ThresholdTypes.BinaryInv : ThresholdTypes.Binary) | ThresholdTypes.Otsu);
        Set(gray);
    }

    public IImage CreateThresholdedImage(double threshold, bool inverse = false) => CreateWith(i => i.Threshold(threshold, inverse));

    public IImage CreateThresholdedImageAuto(bool inverse) => CreateWith(i => i.ThresholdAuto(inverse));

    /// <summary>
    /// The result is a 1-channel image of 0 and 255. Each pixel is compared with its blockSize
    /// neighbourhood's mean or Gaussian-weighted mean minus c, and blockSize must be odd and above
    /// 1.
    /// </summary>
    public void AdaptiveThreshold(AdaptiveThresholdType type, bool inverse, int blockSize, double c)
    {
        var gray = ConvertChannel(_Mat, 1);
        Cv2.AdaptiveThreshold(gray, gray, 255,
            type == AdaptiveThresholdType.Gaussian ? AdaptiveThresholdTypes.GaussianC : AdaptiveThresholdTypes.MeanC,
            inverse ? ThresholdTypes.BinaryInv : ThresholdTypes.Binary, blockSize, c);
        Set(gray);
    }

    public void ThresholdBlob(double threshold, int minValue, int minAreaThreshold)
    {
        using var binary = Binarize(threshold);
        using var labels = new Mat();
        using var stats = new Mat();
        using var centroids = new Mat();
        // Labels 8-connected bright regions; label 0 is the background, so the loop starts at 1.
        var count = Cv2.ConnectedComponentsWithStats(binary, labels, stats, centroids, PixelConnectivity.Connectivity8);
        for (var label = 1; label < count; label++)
        {
            // Regions with at least minAreaThreshold pixels are kept.
            if (stats.At<int>(label, (int)ConnectedComponentsTypes.Area) >= minAreaThreshold) continue;
            using var small = new Mat();
            Cv2.Compare(labels, Scalar.All(label), small, CmpTypes.EQ);
            // Zeroes a small region's pixels in binary, using the region as the mask.
            Cv2.BitwiseAnd(binary, Scalar.All(0), binary, small);
        }
        using var rest = new Mat();
        Cv2.BitwiseNot(binary, rest);
        // Every pixel outside the kept regions, including pixels not above the threshold, becomes
        // minValue, and kept pixels keep their values. For example, with minAreaThreshold 10 a
        // 4-pixel bright spot becomes minValue.
        _Mat.SetTo(Scalar.All(minValue), rest);
    }

    #endregion

    #region Morphology / Bitwise / Mask

    /// <summary>
    /// Uses a square kernel.
    /// </summary>
    public void Morphology(MorphologyType type, int kernelSize, KernelShape shape = KernelShape.Rect, bool isBorderZero = false)
        => Morphology(type, kernelSize, kernelSize, shape, isBorderZero);

    public void Morphology(MorphologyType type, int kernelWidth, int kernelHeight, KernelShape shape, bool isBorderZero = false)
    {
        // The enum values match OpenCV's, so they are cast directly.
        using var kernel = Cv2.GetStructuringElement((MorphShapes)shape, new Size(kernelWidth, kernelHeight));
        // With isBorderZero, pixels beyond the edge count as 0, so erosion eats in from the image
        // border. OpenCV's default border value leaves edges unaffected.
        if (isBorderZero)
            Cv2.MorphologyEx(_Mat, _Mat, (MorphTypes)type, kernel, null, 1, BorderTypes.Constant, Scalar.All(0));
        else
            Cv2.MorphologyEx(_Mat, _Mat, (MorphTypes)type, kernel);
    }

    public void BitwiseAnd(IImage image, IImage mask = null)
    {
        // Without a mask the AND runs in place, and image must match this image's size and type.
        if (mask == null)
        {
            Cv2.BitwiseAnd(_Mat, GetMat(image), _Mat);
            return;
        }
        using var m = ToMask(mask);
        // The result starts at 0, so pixels outside the mask end up 0 rather than keeping their
        // old values.
        var result = new Mat(_Mat.Size(), _Mat.Type(), Scalar.All(0));
        Cv2.BitwiseAnd(_Mat, GetMat(image), result, m);
        Set(result);
    }

    public void BitwiseOR(IImage image) => Cv2.BitwiseOr(_Mat, GetMat(image), _Mat);

    public void BitwiseNot() => Cv2.BitwiseNot(_Mat, _Mat);

    /// <summary>
    /// Runs BitwiseAnd without a mask on a clone.
    /// </summary>
    public IImage CreateBitwiseAndImage(IImage image) => CreateWith(i => i.BitwiseAnd(image));

    public IImage CreateBitwiseNotImage() => CreateWith(i => i.BitwiseNot());

    /// <summary>
    /// Unsigned types saturate at 0; for example 50 − 80 gives 0.
    /// </summary>
    public IImage CreateSubtractImage(IImage image)
    {
        var result = new Mat();
        Cv2.Subtract(_Mat, GetMat(image), result);
        return new OpenCvImage(result);
    }

    public IImage CreateAddWeightedImage(IImage image, IImage mask, double alpha)
    {
        using var blended = new Mat();
        // Each pixel becomes alpha × this + (1 − alpha) × image; for example alpha 0.3 with 100
        // and 200 gives 30 + 140 = 170.
        Cv2.AddWeighted(_Mat, alpha, GetMat(image), 1 - alpha, 0, blended);
        var result = new Mat(_Mat.Size(), _Mat.Type(), Scalar.All(0));
        using var m = ToMask(mask);
        // Only pixels under the mask are kept, and the rest stay 0.
        blended.CopyTo(result, m);
        return new OpenCvImage(result);
    }

    public void FillMaskImage(IImage mask, DColor color)
    {
        using var m = ToMask(mask);
        // A 1-channel image gets the color's luminance.
        _Mat.SetTo(ToScalar(color, ChannelNum), m);
    }

    public IImage CreateFillMaskImage(IImage mask, DColor color) => CreateWith(i => i.FillMaskImage(mask, color));

    public void FillContours(int minArea, int maxArea)
    {
        using var binary = Binarize(0);
        // CComp returns a two-level hierarchy in which outer boundaries are at the top and hole
        // boundaries are their children.
        Cv2.FindContours(binary, out var contours, out var hierarchy, RetrievalModes.CComp, ContourApproximationModes.ApproxSimple);
        for (var i = 0; i < contours.Length; i++)
        {
            // Top-level contours are skipped, so only holes are considered; a hole is filled with
            // 255 when its area passes ContourList.InRange.
            if (hierarchy[i].Parent < 0 || !ContourList.InRange(Cv2.ContourArea(contours[i]), minArea, maxArea)) continue;
            Cv2.DrawContours(_Mat, contours, i, Scalar.All(255), -1);
        }
    }

    public bool IsAllZero()
    {
        // Reshape(1) gives a single-channel view over all channels, because CountNonZero takes
        // single-channel input.
        using var single = _Mat.Reshape(1);
        return Cv2.CountNonZero(single) == 0;
    }

    public bool IsAllZero(DRectangle rect)
    {
        // Parts of the rectangle outside the image are zero-filled by the crop, so they count as
        // zero.
        using var crop = new OpenCvImage(CropRotated(ToRect(rect), 0.0));
        return crop.IsAllZero();
    }

    public double Max()
    {
        // The maximum is taken over every channel through a single-channel view.
        using var single = _Mat.Reshape(1);
        Cv2.MinMaxLoc(single, out double _, out double max);
        return max;
    }

    #endregion

    #region Geometry

    /// <summary>
    /// The resized Mat replaces this one through Set.
    /// </summary>
    public void Resize(int width, int height, ResizeMode mode = ResizeMode.Default) => Set(Resized(_Mat, width, height, mode));

    public IImage CreateResizedImage(int width, int height, ResizeMode mode) => new OpenCvImage(Resized(_Mat, width, height, mode));

    /// <summary>
    /// Requires exactly four points in any order.
    /// </summary>
    public void CorrectTrapezoid(IList<PointD> points)
    {
        if (points == null || points.Count != 4) throw new ArgumentException("Four points are required.", nameof(points));
        // 左上・右上・右下・左下を、x+yとx-yの最小・最大で選ぶ
        var corners = new[]
        {
            points.MinBy(p => p.X + p.Y), points.MaxBy(p => p.X - p.Y), points.MaxBy(p => p.X + p.Y), points.MinBy(p => p.X - p.Y),
        };
        var src = corners.Select(p => new Point2f((float)p.X, (float)p.Y)).ToArray();
        // The four corners map onto the image's own corners, so the quadrilateral fills the image
        // and the size stays the same. For example, points (0,0), (10,0), (10,10) and (0,10) are
        // picked as top-left, top-right, bottom-right and bottom-left.
        var dst = new[] { new Point2f(0, 0), new Point2f(Width - 1, 0), new Point2f(Width - 1, Height - 1), new Point2f(0, Height - 1) };
        using var m = Cv2.GetPerspectiveTransform(src, dst);
        Cv2.WarpPerspective(_Mat, _Mat, m, _Mat.Size());
    }

    public void CorrectTrapezoid(IImage binarizedImage)
    {
        // The cast throws if the argument is not an OpenCvImage. Every nonzero pixel counts as
        // foreground.
        using var binary = ((OpenCvImage)binarizedImage).Binarize(0);
        Cv2.FindContours(binary, out var contours, out _, RetrievalModes.External, ContourApproximationModes.ApproxSimple);
        if (contours.Length == 0) throw new BelsarelException(BelsarelExceptionType.InvalidParameterError);
        // The corners come from the convex hull of the largest outer contour; with no contour at
        // all a BelsarelException is thrown first.
        var hull = Cv2.ConvexHull(contours.OrderByDescending(c => Cv2.ContourArea(c)).First());
        var corners = new[] { hull.MinBy(p => p.X + p.Y), hull.MaxBy(p => p.X - p.Y), hull.MaxBy(p => p.X + p.Y), hull.MinBy(p => p.X - p.Y) };
        CorrectTrapezoid(corners.Select(p => new PointD(p.X, p.Y)).ToList());
    }

    public void WarpPolarImage(DSize size, PointD center, double radius, bool inside)
    {
        var result = new Mat();
        // When inside is true, the image is turned into polar form, with rows as angle and columns
        // as radius; when false, the inverse flag maps a polar image back to Cartesian.
        var flags = inside ? InterpolationFlags.Linear : InterpolationFlags.Linear | InterpolationFlags.WarpInverseMap;
        Cv2.WarpPolar(_Mat, result, new Size(size.Width, size.Height), new Point2f((float)center.X, (float)center.Y), radius, flags, WarpPolarMode.Linear);
        Set(result);
    }

    public void WaterShedCorrect(IImage image, double upperThreshold, double lowerThreshold)
    {
        using var foreground = Binarize(upperThreshold);
        // Subtracting 1e-9 makes pixels equal to the lower threshold count as not background.
        using var notBackground = Binarize(lowerThreshold - 1e-9);
        using var markers = new Mat();
        // Seed regions are labeled 1..n and everything else is 0.
        Cv2.ConnectedComponents(foreground, markers, PixelConnectivity.Connectivity8, MatType.CV_32S);
        // Adding 1 under the foreground mask shifts the seeds to 2..n+1, so label 1 is left for
        // background.
        Cv2.Add(markers, Scalar.All(1), markers, foreground, MatType.CV_32S);
        using var background = new Mat();
        Cv2.BitwiseNot(notBackground, background);
        // Pixels below the lower threshold are marked as sure background (1), and pixels between
        // the thresholds stay 0, which watershed treats as unknown.
        markers.SetTo(Scalar.All(1), background);
        using var color = ConvertChannel(GetMat(image), 3);
        using var color8 = new Mat();
        // Watershed needs an 8-bit 3-channel guide; ConvertTo without scaling saturates larger
        // values at 255.
        color.ConvertTo(color8, MatType.CV_8U);
        Cv2.Watershed(color8, markers);
        using var reject = new Mat();
        // Watershed marks boundaries with -1, so labels of 1 or less are background or boundary
        // pixels and are cleared in this image. Pixels between the thresholds survive only if a
        // seed floods them.
        Cv2.Compare(markers, Scalar.All(1), reject, CmpTypes.LE);
        _Mat.SetTo(Scalar.All(0), reject);
    }

    #endregion

    #region Contour / Blob / Feature

    public IList<IContour> CreateContours(bool withHoles = false)
    {
        using var binary = Binarize(0);
        // External returns only outer boundaries, with no children; CComp adds holes as their
        // children. ApproxNone keeps every boundary pixel.
        Cv2.FindContours(binary, out var contours, out var hierarchy,
            withHoles ? RetrievalModes.CComp : RetrievalModes.External, ContourApproximationModes.ApproxNone);
        var result = new List<IContour>();
        for (var i = 0; i < contours.Length; i++)
        {
            if (hierarchy[i].Parent >= 0) continue;
            var holes = new List<OpenCvSharp.Point[]>();
            // Walks from the first child through its Next siblings to collect every hole of this
            // outer boundary.
            for (var child = hierarchy[i].Child; child >= 0; child = hierarchy[child].Next) holes.Add(contours[child]);
            result.Add(new Contour(contours[i], holes));
        }
        return result;
    }

    public IList<IBlob> GetConnectedComponetBlobs(double? threshold = null)
    {
        using var binary = Binarize(threshold ?? 0);
        using var labels = new Mat();
        using var stats = new Mat();
        using var centroids = new Mat();
        // Label 0 is the background, so blobs start at label 1.
        var count = Cv2.ConnectedComponentsWithStats(binary, labels, stats, centroids, PixelConnectivity.Connectivity8);
        var blobs = new List<IBlob>();
        for (var label = 1; label < count; label++)
        {
            // The threshold is stored with each blob so GetBlobsImage can rebuild the same
            // binarization. The stats columns give left, top, width and height in that order.
            blobs.Add(new Blob
            {
                Label = label,
                Threshold = threshold ?? 0,
                Area = stats.At<int>(label, (int)ConnectedComponentsTypes.Area),
                Rect = new DRectangle(stats.At<int>(label, 0), stats.At<int>(label, 1), stats.At<int>(label, 2), stats.At<int>(label, 3)),
                Centroid = new PointD(centroids.At<double>(label, 0), centroids.At<double>(label, 1)),
            });
        }
        return blobs;
    }

    public IImage GetBlobsImage(IList<IBlob> blobs)
    {
        using var mask = new Mat(_Mat.Size(), MatType.CV_8UC1, Scalar.All(0));
        // The labeling is recomputed from this image with the same threshold and 8-connectivity
        // used to find the blobs, and blob.Label is matched against it.
        foreach (var group in blobs.GroupBy(b => b.Threshold))
        {
            using var binary = Binarize(group.Key);
            using var labels = new Mat();
            Cv2.ConnectedComponents(binary, labels, PixelConnectivity.Connectivity8, MatType.CV_32S);
            foreach (var blob in group)
            {
                using var one = new Mat();
                Cv2.Compare(labels, Scalar.All(blob.Label), one, CmpTypes.EQ);
                Cv2.BitwiseOr(mask, one, mask);
            }
        }
        var result = new Mat(_Mat.Size(), _Mat.Type(), Scalar.All(0));
        // Only pixels of the selected blobs are copied, and the rest stay 0.
        _Mat.CopyTo(result, mask);
        return new OpenCvImage(result);
    }

    /// <summary>
    /// AKAZE descriptors are binary and matched with Hamming distance; the enums are cast because
    /// their values match OpenCV's.
    /// </summary>
    public IFeatureDescriptor CreateAKAZEFeatureDescriptor(IBoundingBox roi, IImage maskImage, AKAZEDescriptorType descriptorType, int descriptorSize, int descriptorChannels, float threshold, int nOctaves, int nOctaveLayers, KAZEDiffusivityType diffusivity)
        => CreateFeatureDescriptor(roi, maskImage, AKAZE.Create((OpenCvSharp.AKAZEDescriptorType)descriptorType, descriptorSize, descriptorChannels, threshold, nOctaves, nOctaveLayers, (OpenCvSharp.KAZEDiffusivityType)diffusivity), NormTypes.Hamming);

    /// <summary>
    /// ORB with WTA_K of 3 or 4 packs 2 bits per comparison and needs Hamming2; WTA_K 2 uses
    /// Hamming.
    /// </summary>
    public IFeatureDescriptor CreateORBFeatureDescriptor(IBoundingBox roi, IImage maskImage, int nFeatures, float scaleFactor, int nLevels, int edgeThreshold, int firstLevel, int wtaK, ORBScoreType scoreType, int patchSize, int fastThreshold)
        => CreateFeatureDescriptor(roi, maskImage, ORB.Create(nFeatures, scaleFactor, nLevels, edgeThreshold, firstLevel, wtaK, (OpenCvSharp.ORBScoreType)scoreType, patchSize, fastThreshold), wtaK > 2 ? NormTypes.Hamming2 : NormTypes.Hamming);

    /// <summary>
    /// SIFT descriptors are floats and are matched with L2 distance.
    /// </summary>
    public IFeatureDescriptor CreateSIFTFeatureDescriptor(IBoundingBox roi, IImage maskImage, int nFeatures, int nOctaveLayers, double contrastThreshold, double edgeThreshold, double sigma)
        => CreateFeatureDescriptor(roi, maskImage, OpenCvSharp.Features2D.SIFT.Create(nFeatures, nOctaveLayers, contrastThreshold, edgeThreshold, sigma), NormTypes.L2);

    /// <summary>
    /// この画像（元画像上の領域<paramref name="roi"/>を起こした画像か、その縮小。nullなら画像全体が領域）の特徴点と特徴量を求める。
    /// 特徴点の座標は領域の大きさに合わせる
    /// </summary>
    private IFeatureDescriptor CreateFeatureDescriptor(IBoundingBox roi, IImage maskImage, Feature2D detector, NormTypes normType)
    {
        // The detector is disposed after use, even when detection throws.
        using (detector)
        {
            var rect = roi == null ? new Rect(0, 0, Width, Height) : ToRect(roi.Rect);
            using var mask = maskImage == null ? new Mat() : ToMask(maskImage);
            // Not disposed here; it goes to the FeatureDescriptor.
            var descriptors = new Mat();
            detector.DetectAndCompute(_Mat, mask, out var keyPoints, descriptors);
            // Scales from this image's size to the region's size; for example a 400-wide region
            // read as a 200-wide image gives sx = 2, so x = 50 becomes 100. Keypoint size is not
            // scaled.
            var (sx, sy) = ((float)rect.Width / Width, (float)rect.Height / Height);
            keyPoints = keyPoints.Select(k => new KeyPoint(k.Pt.X * sx, k.Pt.Y * sy, k.Size, k.Angle, k.Response, k.Octave, k.ClassId)).ToArray();
            // The keypoints stay relative to the region, and its position and angle travel along
            // in the BoundingBox.
            return new FeatureDescriptor(keyPoints, descriptors, normType, new BoundingBox
            {
                Rect = new DRectangle(rect.X, rect.Y, rect.Width, rect.Height),
                Angle = roi?.Angle ?? 0.0,
            });
        }
    }

    #endregion

    #region Bytes

    public byte[] ToBytes(string format = "png")
    {
        // "png" and ".png" both become ".png", and ImEncode chooses the encoder from that
        // extension.
        Cv2.ImEncode("." + format.TrimStart('.'), _Mat, out var bytes);
        return bytes;
    }

    public byte[] ToDataBytes()
    {
        var bytes = new byte[DataSize];
        // Data makes _Mat continuous first, so the bytes are packed row by row with channels
        // interleaved.
        Marshal.Copy(Data, bytes, 0, bytes.Length);
        return bytes;
    }

    #endregion

    public void Dispose()
    {
        // Views taken from this image keep their pixel data alive through OpenCV's reference
        // counting.
        _Mat?.Dispose();
        GC.SuppressFinalize(this);
    }
}
