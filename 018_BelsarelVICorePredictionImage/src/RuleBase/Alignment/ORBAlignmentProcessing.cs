/*
 * Locates a template in target images by matching ORB feature descriptors. The constructor stores
 * the nine ORB settings in fields, then calls CreateTemplate, which reads the template image and
 * optional mask from disk and keeps the template descriptor and its keypoints on the base class.
 * Process builds a descriptor for the given region of a target image with the same settings,
 * resizing the image and mask first when ResizeSize calls for it. It then lets the template
 * descriptor match it into a bounding box. Match points are shifted by the region origin, and the
 * target descriptor is disposed on every path. Changing the properties later does not rebuild the
 * template until CreateTemplate is called again.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Logging;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;

/// <summary>
/// ORBアライメント処理を表す処理モジュールの動きを定義するクラスです。
/// </summary>
[Serializable, DataContract]
public class ORBAlignmentProcessing : AlignmentProcessing
{
    #region フィールド変数宣言
    /// <summary>
    /// Backing fields read by both CreateTemplate and Process, so the template and each target
    /// image are described with identical ORB settings.
    /// </summary>
    private int _NFeatures;
    private float _ScaleFactor;
    private int _NLevels;
    private int _EdgeThreshold;
    private int _FirstLevel;
    private int _WtaK;
    private ORBScoreType _ScoreType;
    private int _PatchSize;
    private int _FastThreshold;
    #endregion
    #region フィールドプロパティ定義
    /// <summary>
    /// 特徴点の数の取得または設定を行います。
    /// </summary>
    [DataMember(Name = "nFeatures")]
    public int NFeatures
    {
        get => _NFeatures;
        set => _NFeatures = value;
    }

    /// <summary>
    /// ピラミッドデシメーション比の取得または設定を行います。
    /// </summary>
    [DataMember(Name = "scaleFactor")]
    public float ScaleFactor
    {
        get => _ScaleFactor;
        set => _ScaleFactor = value;
    }

    /// <summary>
    /// ピラミッドレベルの数の取得または設定を行います。
    /// </summary>
    [DataMember(Name = "nLevels")]
    public int NLevels
    {
        get => _NLevels;
        set => _NLevels = value;
    }

    /// <summary>
    /// 画像境界の値の取得または設定を行います。
    /// </summary>
    [DataMember(Name = "edgeThreshold")]
    public int EdgeThreshold
    {
        get => _EdgeThreshold;
        set => _EdgeThreshold = value;
    }

    /// <summary>
    /// 特徴点をどの層から検出するかを表す値の取得または設定を行います。
    /// </summary>
    [DataMember(Name = "firstLevel")]
    public int FirstLevel
    {
        get => _FirstLevel;
        set => _FirstLevel = value;
    }

    /// <summary>
    /// 特徴要素数の取得または設定を行います。
    /// </summary>
    [DataMember(Name = "wtaK")]
    public int WtaK
    {
        get => _WtaK;
        set => _WtaK = value;
    }

    /// <summary>
    /// キーポイントのスコアを表す方法の取得または設定を行います。
    /// </summary>
    [DataMember(Name = "scoreType")]
    public ORBScoreType ScoreType
    {
        get => _ScoreType;
        set => _ScoreType = value;
    }

    /// <summary>
    /// パッチサイズの取得または設定を行います。
    /// </summary>
    [DataMember(Name = "patchSize")]
    public int PatchSize
    {
        get => _PatchSize;
        set => _PatchSize = value;
    }

    /// <summary>
    /// 特徴点と思われる部分の画素値の差の閾値の取得または設定を行います。
    /// </summary>
    [DataMember(Name = "fastThreshold")]
    public int FastThreshold
    {
        get => _FastThreshold;
        set => _FastThreshold = value;
    }
    #endregion
    #region インスタンス初期化
    /// <summary>
    /// ORBアライメント処理モジュールの動作を定義するクラスのインスタンスを初期化します。
    /// </summary>
    /// <param name="templateImagePath">テンプレートとなる画像のパス</param>
    /// <param name="useTemplateMaskImage">テンプレートにマスク画像を利用するかどうか</param>
    /// <param name="templateMaskImagePath">テンプレートとなるマスク画像のパス</param>
    /// <param name="maxMatchPointCount">最大マッチ点の数</param>
    /// <param name="isScaling">スケーリングの有無</param>
    /// <param name="resizeSize">推定する画像のリサイズ係数</param>
    /// <param name="nFeatures">特徴点の数</param>
    /// <param name="scaleFactor">ピラミッドデシメーション比</param>
    /// <param name="nLevels">ピラミッドレベルの数</param>
    /// <param name="edgeThreshold">画像境界の値</param>
    /// <param name="firstLevel">特徴点をどの層から検出するかを表す値</param>
    /// <param name="wtaK">特徴要素数</param>
    /// <param name="scoreType">キーポイントのスコアを表す方法</param>
    /// <param name="patchSize">パッチサイズ</param>
    /// <param name="fastThreshold">特徴点と思われる部分の画素値の差の閾値</param>
    public ORBAlignmentProcessing(string templateImagePath, bool useTemplateMaskImage, string templateMaskImagePath, int maxMatchPointCount, bool isScaling, int? resizeSize, 
            int nFeatures, float scaleFactor, int nLevels, int edgeThreshold, int firstLevel, int wtaK, ORBScoreType scoreType, int patchSize, int fastThreshold)
        : base(useTemplateMaskImage, maxMatchPointCount, isScaling, resizeSize)
    {
        // Fields must be assigned before CreateTemplate runs, because it reads them to build the
        // template descriptor; calling it first would use zeroed settings.
        _NFeatures = nFeatures;
        _ScaleFactor = scaleFactor;
        _NLevels = nLevels;
        _EdgeThreshold = edgeThreshold;
        _FirstLevel = firstLevel;
        _WtaK = wtaK;
        _ScoreType = scoreType;
        _PatchSize = patchSize;
        _FastThreshold = fastThreshold;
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
        // テンプレートとなる画像が見つからない場合、中断
        if (!File.Exists(templateImagePath))
        {
            // A missing template file returns silently without touching TemplateFeatureDescriptor;
            // if that leaves it null, Process returns null for every image.
            return;
        }
        // テンプレートとなる画像を読みだし、特徴ベクトルを求めておく
        using OpenCvImage templateImage = new(templateImagePath);
        // The mask is used only when UseTemplateMaskImage is set and the file exists; otherwise
        // the template is described unmasked.
        if (UseTemplateMaskImage && File.Exists(templateMaskImagePath))
        {
            using OpenCvImage maskImage = new(templateMaskImagePath);
            // The mask is resized to the template's dimensions so both images cover the same
            // pixels, for example a 50x50 mask with a 200x100 template becomes 200x100.
            if (templateImage.Width != maskImage.Width || templateImage.Height != maskImage.Height)
            {
                maskImage.Resize(templateImage.Width, templateImage.Height);
            }
            // Passes no bounding box for the template, unlike Process, which always passes the
            // target region.
            TemplateFeatureDescriptor = templateImage.CreateORBFeatureDescriptor(null, maskImage, _NFeatures, _ScaleFactor, _NLevels, _EdgeThreshold, _FirstLevel, _WtaK, _ScoreType, _PatchSize, _FastThreshold);
        }
        else
        {
            TemplateFeatureDescriptor = templateImage.CreateORBFeatureDescriptor(null, null, _NFeatures, _ScaleFactor, _NLevels, _EdgeThreshold, _FirstLevel, _WtaK, _ScoreType, _PatchSize, _FastThreshold);
        }
        // 特徴点をキープしておく
        TemplateKeyPoints = TemplateFeatureDescriptor.KeyPoints;
    }
    #endregion
    #region 処理
    /// <summary>
    /// 現在の画像に対してORB処理を実行し、単導線を受け取ります。
    /// </summary>
    /// <param name="image">処理対象の画像</param>
    /// <param name="boundingBox">処理対象の矩形</param>
    /// <param name="maskImage">マスク画像</param>
    /// <returns>ORB処理結果を受け取ります</returns>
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
        // With no template there is nothing to match against, so null is returned instead of
        // throwing.
        if (TemplateFeatureDescriptor == null)
        {
            return null;
        }
        IFeatureDescriptor? featureDescriptor = null;
        try
        {
            // ResizeSize null or 1 means the image and mask are described at their original scale.
            if (ResizeSize == null || ResizeSize == 1)
            {
                featureDescriptor = image.CreateORBFeatureDescriptor(boundingBox, maskImage, _NFeatures, _ScaleFactor, _NLevels, _EdgeThreshold, _FirstLevel, _WtaK, _ScoreType, _PatchSize, _FastThreshold);
            }
            else
            {
                using IImage resizeImage = CreateResizeImage(image);
                if (maskImage != null)
                {
                    using IImage resizeMaskImage = CreateResizeImage(maskImage);
                    featureDescriptor = resizeImage.CreateORBFeatureDescriptor(boundingBox, resizeMaskImage, _NFeatures, _ScaleFactor, _NLevels, _EdgeThreshold, _FirstLevel, _WtaK, _ScoreType, _PatchSize, _FastThreshold);
                }
                else
                {
                    featureDescriptor = resizeImage.CreateORBFeatureDescriptor(boundingBox, null, _NFeatures, _ScaleFactor, _NLevels, _EdgeThreshold, _FirstLevel, _WtaK, _ScoreType, _PatchSize, _FastThreshold);
                }
            }
            // The null-forgiving operator relies on the check above; the result can still be null
            // when matching finds no box.
            IBoundingBox? result = TemplateFeatureDescriptor!.Matching(featureDescriptor, IsScaling, MaxMatchPointCount);
            // MatchPoints is taken from the target descriptor after matching, then shifted in
            // place by the region origin; point (5, 7) with a box at (100, 200) becomes (105,
            // 207).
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
            // Logs and rethrows; the finally block below still disposes the target descriptor.
            LogManager.Logger.Error("[ORBの組み込み処理モジュールでエラーが発生しました。]", ex, false);
            throw;
        }
        finally
        {
            // Runs on success, failure and the no-template early return alike; only the per-call
            // descriptor is disposed, and the template descriptor is kept for later calls.
            featureDescriptor?.Dispose();
        }
    }
    #endregion
}
