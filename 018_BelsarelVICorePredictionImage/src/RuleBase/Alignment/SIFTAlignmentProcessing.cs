/*
 * Locates a template in target images by matching SIFT feature descriptors. The constructor stores
 * the five SIFT settings, then calls CreateTemplate to read the template and optional mask from
 * disk and keep the template descriptor and keypoints on the base class. Process describes the
 * given region of a target image with the same settings, resizing image and mask first when
 * ResizeSize is not null or 1. It then has the template descriptor match it into a bounding box
 * and shifts the match points by the region origin. The per-call descriptor is disposed in a
 * finally block, and property changes do not rebuild the template until CreateTemplate runs again.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Logging;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;

/// <summary>
/// SIFTアライメント処理を表すアライメント処理モジュールの動作を定義するクラスです。
/// </summary>
[Serializable, DataContract]
public class SIFTAlignmentProcessing : AlignmentProcessing
{
    #region フィールド変数宣言
    /// <summary>
    /// Shared by template creation and per-image processing, so both sides use the same SIFT
    /// settings.
    /// </summary>
    private int _NFeatures;
    private int _NOctaveLayers;
    private double _ContrastThreshold;
    private double _EdgeThreshold;
    private double _Sigma;
    #endregion
    #region プロパティ定義
    /// <summary>
    /// 特徴点の数を取得または設定を行います。
    /// </summary>
    [DataMember(Name = "nFeatures")]
    public int NFeatures
    {
        get => _NFeatures;
        set => _NFeatures = value;
    }

    /// <summary>
    /// 特徴点の検出で利用するオクターブ層の数を取得または設定を行います。
    /// </summary>
    [DataMember(Name = "nOctaveLayers")]
    public int NOctaveLayers
    {
        get => _NOctaveLayers;
        set => _NOctaveLayers = value;
    }

    /// <summary>
    /// コントラスト閾値を取得または設定を行います。
    /// </summary>
    [DataMember(Name = "contrastThreshold")]
    public double ContrastThreshold
    {
        get => _ContrastThreshold;
        set => _ContrastThreshold = value;
    }

    /// <summary>
    /// しきい値を取得または設定を行います。
    /// </summary>
    [DataMember(Name = "edgeThreshold")]
    public double EdgeThreshold
    {
        get => _EdgeThreshold;
        set => _EdgeThreshold = value;
    }

    /// <summary>
    /// 入力画像のガウシアンのσの取得または設定を行います。
    /// </summary>
    [DataMember(Name = "sigma")]
    public double Sigma
    {
        get => _Sigma;
        set => _Sigma = value;
    }
    #endregion
    #region インスタンス初期化
    /// <summary>
    /// SIFTアライメント処理モジュールの動作を定義するクラスのインスタンスを初期化。
    /// </summary>
    /// <param name="templateImagePath">テンプレートとなる画像のパス</param>
    /// <param name="useTemplateMaskImage">テンプレートにマスク画像を利用するかどうか</param>
    /// <param name="templateMaskImagePath">テンプレートとなるマスク画像のパス</param>
    /// <param name="maxMatchPointCount">最大マッチ点の数</param>
    /// <param name="isScaling">スケーリングの有無</param>
    /// <param name="resizeSize">推定する画像のリサイズ係数</param>
    /// <param name="nFeatures">特徴点の数</param>
    /// <param name="nOctaveLayers">特徴点の検出で利用するオクターブ層の数</param>
    /// <param name="contrastThreshold">コントラスト閾値</param>
    /// <param name="edgeThreshold">しきい値</param>
    /// <param name="sigma">入力画像のガウシアンのσ</param>
    public SIFTAlignmentProcessing(string templateImagePath, bool useTemplateMaskImage, string templateMaskImagePath, int maxMatchPointCount, bool isScaling, int? resizeSize,
        int nFeatures, int nOctaveLayers, double contrastThreshold, double edgeThreshold, double sigma)
        : base(useTemplateMaskImage, maxMatchPointCount, isScaling, resizeSize)
    {
        // Assigned before CreateTemplate, which reads these fields; reversing the order would
        // build the template with default values.
        _NFeatures = nFeatures;
        _NOctaveLayers = nOctaveLayers;
        _ContrastThreshold = contrastThreshold;
        _EdgeThreshold = edgeThreshold;
        _Sigma = sigma;
        CreateTemplate(templateImagePath, templateMaskImagePath);
    }
    #endregion
    #region テンプレート作成
    /// <summary>
    /// テンプレートを作成します。
    /// </summary>
    /// <param name="templateImagePath">テンプレートとなる画像のパス</param>
    /// <param name="templateMaskImagePath">テンプレートとなるマスク画像のパス</param>
    public sealed override void CreateTemplate(string templateImagePath, string templateMaskImagePath)
    {
        // A missing template file leaves the descriptor as it was, and Process then returns null
        // while it stays null.
        if (!File.Exists(templateImagePath))
        {
            return;
        }
        using OpenCvImage templateImage = new(templateImagePath);
        // The mask applies only when both the flag is set and the mask file exists.
        if (UseTemplateMaskImage && File.Exists(templateMaskImagePath))
        {
            using OpenCvImage maskImage = new(templateMaskImagePath);
            // Brings the mask to the template's exact width and height before it is passed to the
            // descriptor.
            if (templateImage.Width != maskImage.Width || templateImage.Height != maskImage.Height)
            {
                maskImage.Resize(templateImage.Width, templateImage.Height);
            }
            TemplateFeatureDescriptor = templateImage.CreateSIFTFeatureDescriptor(null, maskImage, _NFeatures, _NOctaveLayers, _ContrastThreshold, _EdgeThreshold, _Sigma);
        }
        else
        {
            TemplateFeatureDescriptor = templateImage.CreateSIFTFeatureDescriptor(null, null, _NFeatures, _NOctaveLayers, _ContrastThreshold, _EdgeThreshold, _Sigma);
        }
        // Keeps the template keypoints alongside the descriptor after each rebuild.
        TemplateKeyPoints = TemplateFeatureDescriptor.KeyPoints;
    }
    #endregion
    #region 処理
    /// <summary>
    /// 現在の画像に対してSIFT処理を実行し、単導線を受け取ります。
    /// </summary>
    /// <param name="image">処理対象の画像</param>
    /// <param name="boundingBox">処理対象の矩形</param>
    /// <param name="maskImage">マスク画像</param>
    /// <returns>SIFT処理結果を受け取ります</returns>
    /// <exception cref="ArgumentNullException"><paramref name="image"/>の値がnullです。</exception>
    /// <exception cref="ArgumentNullException"><paramref name="boundingBox"/>の値がnullです。</exception>
    public override IBoundingBox? Process(IImage image, IBoundingBox boundingBox, IImage? maskImage = null)
    {
        if (image == null)
        {
            throw new ArgumentNullException(nameof(image));
        }
        if (boundingBox == null)
        {
            throw new ArgumentNullException(nameof(boundingBox));
        }
        // Without a template descriptor, matching cannot run, so null is returned.
        if (TemplateFeatureDescriptor == null)
        {
            return null;
        }
        IFeatureDescriptor? featureDescriptor = null;
        try
        {
            // A ResizeSize of null or 1 skips resizing and describes the region at its original
            // scale.
            if (ResizeSize == null || ResizeSize == 1)
            {
                featureDescriptor = image.CreateSIFTFeatureDescriptor(boundingBox, maskImage, _NFeatures, _NOctaveLayers, _ContrastThreshold, _EdgeThreshold, _Sigma);
            }
            else
            {
                using IImage resizeImage = CreateResizeImage(image);
                if (maskImage != null)
                {
                    using IImage resizeMaskImage = CreateResizeImage(maskImage);
                    featureDescriptor = resizeImage.CreateSIFTFeatureDescriptor(boundingBox, resizeMaskImage, _NFeatures, _NOctaveLayers, _ContrastThreshold, _EdgeThreshold, _Sigma);
                }
                else
                {
                    featureDescriptor = resizeImage.CreateSIFTFeatureDescriptor(boundingBox, null, _NFeatures, _NOctaveLayers, _ContrastThreshold, _EdgeThreshold, _Sigma);
                }
            }
            // The returned box may be null when matching fails; IsScaling and MaxMatchPointCount
            // come from the base constructor arguments.
            IBoundingBox? result = TemplateFeatureDescriptor!.Matching(featureDescriptor, IsScaling, MaxMatchPointCount);
            // The match points are PointD objects changed in place, each moved by the region
            // origin; (3, 4) with a box at (20, 30) becomes (23, 34).
            MatchPoints = featureDescriptor.MatchPoints;
            foreach (PointD point in MatchPoints)
            {
                point.X += boundingBox.X;
                point.Y += boundingBox.Y;
            }
            return result;
        }
        catch (Exception ex)
        {
            // Logs and rethrows; disposal still happens in the finally block.
            LogManager.Logger.Error("[SIFTの組み込み処理モジュールでエラーが発生しました。]", ex, false);
            throw;
        }
        finally
        {
            // Releases only the per-call descriptor on every path, while the template descriptor
            // stays available for the next call.
            featureDescriptor?.Dispose();
        }
    }
    #endregion
}
