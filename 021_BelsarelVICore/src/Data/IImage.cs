/*
 * Declares the image abstraction that contours, blobs, histograms and feature descriptors work
 * against. It covers pixel buffer access, cropping and pasting with rotated boxes, color
 * conversion, filtering, thresholding, morphology, geometric warps, and extraction of contours,
 * blobs and descriptors. Results that are disposable in their own right carry their own Dispose,
 * in addition to the images returned by the Create and Crop members. These include the images from
 * Split, the contours from CreateContours and each feature descriptor.
 */
using System.Drawing;

namespace Belsarel.VI.Core.Data;

/// <summary>
/// 画像。Create*・Crop*・Clone は新しい画像を返し（呼び出し側で破棄する）、それ以外の処理はこの画像を書き換える
/// </summary>
public interface IImage : IDisposable
{
    #region Property

    /// <summary>識別子（ログ用）</summary>
    string Id { get; }

    /// <summary>幅</summary>
    int Width { get; }

    /// <summary>高さ</summary>
    int Height { get; }

    /// <summary>チャンネル数</summary>
    int ChannelNum { get; }

    /// <summary>1チャンネル1要素のバイト数</summary>
    int ElemSize1 { get; }

    /// <summary>画素データの先頭（行の詰め物なし）</summary>
    IntPtr Data { get; }

    /// <summary>画素データのバイト数</summary>
    int DataSize { get; }

    #endregion

    #region Copy / Crop / Paste

    /// <summary>複製する</summary>
    IImage Clone();

    /// <summary>矩形を切り出す（画像外は0）</summary>
    IImage Crop(Rectangle rect);

    /// <summary>矩形を切り出す（画像外は0）</summary>
    IImage Crop(int x, int y, int width, int height);

    /// <summary>回転付き矩形の中身を、矩形の向きに起こして切り出す（回転が無く画像内なら複製せず参照する）</summary>
    IImage FastCrop(IBoundingBox boundingBox);

    /// <summary>回転付き矩形の中身を、矩形の向きに起こして切り出す</summary>
    IImage CropRotatedRect(IBoundingBox roi);

    /// <summary>画像を矩形の中心周りに<paramref name="angle"/>度（反時計回り）回転させてから矩形を切り出す</summary>
    IImage CropRotatedRect(int x, int y, int width, int height, double angle);

    /// <summary>この画像（矩形の中身）を矩形の回転に合わせて回した画像を作る</summary>
    /// <param name="boundingBox">回転付き矩形</param>
    /// <param name="keepSize">trueなら矩形の大きさ、falseなら回転後の外接矩形の大きさ</param>
    IImage CreateRotatedImage(IBoundingBox boundingBox, bool keepSize);

    /// <summary>画像を(x, y)に貼り付ける（はみ出す部分は捨てる）</summary>
    void PasteImage(IImage image, int x, int y);

    /// <summary>マスクが0でない画素だけ同じ大きさの画像を貼り付ける</summary>
    void PasteImage(IImage image, IImage mask);

    /// <summary>画像を、矩形(x, y, 画像の幅, 画像の高さ)を<paramref name="angle"/>度回転させた位置に貼り付ける</summary>
    void PasteRotatedImage(IImage image, int x, int y, double angle);

    /// <summary>矩形を塗りつぶす</summary>
    void DrawRect(Rectangle rect, Color color);

    #endregion

    #region Color

    /// <summary>グレースケールにする</summary>
    void GrayscaledImage();

    /// <summary>グレースケールにした画像を作る</summary>
    IImage CreateGrayscaledImage();

    /// <summary>HSVにした画像を作る</summary>
    IImage CreateHSVImage();

    /// <summary>チャンネル数を変える（1, 3, 4）</summary>
    void ConvertChannel(int channelNum);

    /// <summary>指定の色プレーンを取り出した画像を作る（<see cref="ColorType.Bgr"/>・<see cref="ColorType.Raw"/>は複製）</summary>
    IImage CreateSplitImage(ColorType color);

    /// <summary>チャンネルごとに分ける</summary>
    IList<IImage> Split();

    /// <summary>全画素を平均色にした画像を作る</summary>
    IImage CreateMeanImage();

    /// <summary>ガンマ補正する</summary>
    void GammaImage(double gamma);

    /// <summary>256要素の変換表で階調を変える</summary>
    void LUT(byte[] table);

    /// <summary>値 = 値 × contrast + brightness</summary>
    void ConvertBrightnessAndContrast(double contrast, double brightness);

    /// <summary>ヒストグラムを平坦化する</summary>
    void EqualizeHistImage();

    /// <summary>グレースケールにしてヒストグラムを平坦化した画像を作る</summary>
    IImage CreateEqualizeHistGrayImage();

    #endregion

    #region Filter

    /// <summary>
    /// Gaussian smoothing of this image in place; kernelSize sets the window and sigma the spread
    /// of the weights.
    /// </summary>
    void GaussianFilter(int kernelSize, double sigma);

    /// <summary>
    /// Replaces each pixel with the median of its kernelSize window, in place, which removes
    /// isolated specks while keeping edges.
    /// </summary>
    void MedianFilter(int kernelSize);

    /// <summary>平均化（ボックス）フィルタ</summary>
    void Blur(int kernelSize);

    /// <summary>
    /// Edge-preserving smoothing in place. d is the neighborhood diameter, sigmaSpace weights
    /// neighbors by distance and sigmaColor by value difference, so pixels across a strong edge
    /// contribute little.
    /// </summary>
    void BilateralFilter(int d, double sigmaSpace, double sigmaColor);

    /// <summary>
    /// Second-derivative response in place; flat regions go toward 0 and edges give strong values.
    /// </summary>
    void LaplacianFilter(int kernelSize);

    /// <summary>
    /// Derivative in place, with xOrder and yOrder giving the order along each axis; for example, 1
    /// and 0 respond to vertical edges.
    /// </summary>
    void SobelFilter(int xOrder, int yOrder, int kernelSize);

    /// <summary>
    /// Prewitt gradient in place; unlike SobelFilter, it takes no settings.
    /// </summary>
    void PrewittFilter();

    /// <summary>アンシャープマスク（値 + k × (値 - ぼかした値)）</summary>
    void UnSharpMaskingFilter(int k);

    #endregion

    #region Threshold

    /// <summary>閾値（画素の値域を1とした値）より大きい画素を255、他を0にする（inverseなら逆）</summary>
    void Threshold(double threshold, bool inverse = false);

    /// <summary>大津の方法で二値化する（グレースケールになる）</summary>
    void ThresholdAuto(bool inverse);

    /// <summary>
    /// Counterpart of Threshold that leaves this image untouched and returns the binarized copy.
    /// </summary>
    IImage CreateThresholdedImage(double threshold, bool inverse = false);

    /// <summary>
    /// Counterpart of ThresholdAuto that returns a new Otsu-binarized image instead of changing
    /// this one.
    /// </summary>
    IImage CreateThresholdedImageAuto(bool inverse);

    /// <summary>適応的二値化（グレースケールになる）</summary>
    void AdaptiveThreshold(AdaptiveThresholdType type, bool inverse, int blockSize, double c);

    /// <summary>
    /// 閾値以下の画素と、閾値を超える面積<paramref name="minAreaThreshold"/>未満の連結成分を<paramref name="minValue"/>にする（他は値を保つ）
    /// </summary>
    void ThresholdBlob(double threshold, int minValue, int minAreaThreshold);

    #endregion

    #region Morphology / Bitwise / Mask

    /// <summary>モルフォロジー演算</summary>
    /// <param name="isBorderZero">画像外を0とみなすか（falseならOpenCVの既定）</param>
    void Morphology(MorphologyType type, int kernelSize, KernelShape shape = KernelShape.Rect, bool isBorderZero = false);

    /// <summary>モルフォロジー演算</summary>
    /// <param name="isBorderZero">画像外を0とみなすか（falseならOpenCVの既定）</param>
    void Morphology(MorphologyType type, int kernelWidth, int kernelHeight, KernelShape shape, bool isBorderZero = false);

    /// <summary>
    /// In place, keeps only the bits set in both this image and image; the mask is optional.
    /// </summary>
    void BitwiseAnd(IImage image, IImage mask = null);

    /// <summary>
    /// In place, sets the bits present in either this image or image.
    /// </summary>
    void BitwiseOR(IImage image);

    /// <summary>
    /// Inverts every bit in place, so on 8-bit data a value v becomes 255 − v.
    /// </summary>
    void BitwiseNot();

    /// <summary>
    /// Returns a new image holding the AND of this image and image, leaving both unchanged.
    /// </summary>
    IImage CreateBitwiseAndImage(IImage image);

    /// <summary>
    /// Returns the inverted copy and leaves this image as it is.
    /// </summary>
    IImage CreateBitwiseNotImage();

    /// <summary>この画像 - image（0で飽和）を作る</summary>
    IImage CreateSubtractImage(IImage image);

    /// <summary>この画像 × alpha + image × (1 - alpha) を、マスクが0でない画素だけ持つ画像を作る</summary>
    IImage CreateAddWeightedImage(IImage image, IImage mask, double alpha);

    /// <summary>マスクが0でない画素を指定の色で塗る</summary>
    void FillMaskImage(IImage mask, Color color);

    /// <summary>
    /// Returns a copy with the FillMaskImage coloring applied, while this image keeps its pixels.
    /// </summary>
    IImage CreateFillMaskImage(IImage mask, Color color);

    /// <summary>面積が範囲内の穴を塗りつぶす</summary>
    void FillContours(int minArea, int maxArea);

    /// <summary>全画素が0か</summary>
    bool IsAllZero();

    /// <summary>矩形内の全画素が0か</summary>
    bool IsAllZero(Rectangle rect);

    /// <summary>最大値</summary>
    double Max();

    #endregion

    #region Geometry

    /// <summary>大きさを変える</summary>
    void Resize(int width, int height, ResizeMode mode = ResizeMode.Default);

    /// <summary>
    /// Returns a resized copy; unlike Resize, the mode has no default and must be given.
    /// </summary>
    IImage CreateResizedImage(int width, int height, ResizeMode mode);

    /// <summary>4点で囲む四角形を、画像の大きさのまま画像全体へ射影変換する（点の順序は問わない）</summary>
    void CorrectTrapezoid(IList<PointD> points);

    /// <summary>二値画像の最大の白領域を四角形とみなして射影変換する</summary>
    void CorrectTrapezoid(IImage binarizedImage);

    /// <summary>円の内側を極座標展開する（insideがfalseなら逆変換）</summary>
    void WarpPolarImage(Size size, PointD center, double radius, bool inside);

    /// <summary>
    /// この画像（スコアマップ）を、上側閾値を超える領域を種、下側閾値未満を背景として元画像で分水嶺し、背景と境界を0にする
    /// </summary>
    void WaterShedCorrect(IImage image, double upperThreshold, double lowerThreshold);

    #endregion

    #region Contour / Blob / Feature

    /// <summary>輪郭を抽出する（0でない画素が対象）</summary>
    IList<IContour> CreateContours(bool withHoles = false);

    /// <summary>閾値（nullなら0）より大きい画素の連結成分（8近傍）</summary>
    IList<IBlob> GetConnectedComponetBlobs(double? threshold = null);

    /// <summary>指定のブロブの画素だけを残した画像を作る</summary>
    IImage GetBlobsImage(IList<IBlob> blobs);

    /// <summary>
    /// Detects AKAZE keypoints inside roi, limited by maskImage, and returns a disposable
    /// descriptor whose Matching pairs it with another descriptor; the remaining arguments are
    /// AKAZE detector settings.
    /// </summary>
    IFeatureDescriptor CreateAKAZEFeatureDescriptor(IBoundingBox roi, IImage maskImage, AKAZEDescriptorType descriptorType, int descriptorSize, int descriptorChannels, float threshold, int nOctaves, int nOctaveLayers, KAZEDiffusivityType diffusivity);

    /// <summary>
    /// Same contract for ORB: nFeatures caps the keypoints kept, and the rest are ORB pyramid and
    /// scoring settings.
    /// </summary>
    IFeatureDescriptor CreateORBFeatureDescriptor(IBoundingBox roi, IImage maskImage, int nFeatures, float scaleFactor, int nLevels, int edgeThreshold, int firstLevel, int wtaK, ORBScoreType scoreType, int patchSize, int fastThreshold);

    /// <summary>
    /// Same contract for SIFT: nFeatures caps the keypoints, and the contrast and edge thresholds
    /// prune weak or edge-like ones.
    /// </summary>
    IFeatureDescriptor CreateSIFTFeatureDescriptor(IBoundingBox roi, IImage maskImage, int nFeatures, int nOctaveLayers, double contrastThreshold, double edgeThreshold, double sigma);

    #endregion

    #region Bytes

    /// <summary>指定の形式（拡張子）で符号化する</summary>
    byte[] ToBytes(string format = "png");

    /// <summary>画素データをコピーする</summary>
    byte[] ToDataBytes();

    #endregion
}
