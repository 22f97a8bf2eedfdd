/*
 * Serves as the serializable base for image processing tasks: it holds the mask and crop
 * processors, an inspector, a fixed mask image file name and a list of child tasks, while
 * subclasses supply Process and Warmup. The constructor swaps a mask processor of fixed type for a
 * MaskFixedProcessor that knows only the file name, and Initialize later turns that name into a
 * full path beside the runtime file. Dispose runs Release once, which disposes the mask processor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.Inspection;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;

namespace Belsarel.VI.Core.Prediction.Image;

/// <summary>
/// 画像処理タスククラス
/// </summary>
[Serializable]
[DataContract]
[KnownType(typeof(PredictTask))]
[KnownType(typeof(RuleBaseTask))]
[KnownType(typeof(ComparisonTask))]
public abstract class ImageProcessingTask : IImageProcessingTask, IDisposable
{
    /// <summary>
    /// 固定マスク画像ファイル名の接尾辞
    /// </summary>
    [IgnoreDataMember]
    public const string FixedMaskImageFileNameSuffix = "FixedMask.png";

    /// <summary>
    /// 画像処理タスク名を取得または設定する
    /// </summary>
    [DataMember(Name = "name")]
    public string Name { get; set; }

    /// <summary>
    /// マスク処理を行うオブジェクト
    /// </summary>
    [DataMember(Name = "maskProcessor")]
    public IMaskProcessor MaskProcessor { get; set; }
    
    /// <summary>
    /// クロップ処理を行うオブジェクト
    /// </summary>
    [DataMember(Name = "cropProcessor")]
    public ICropProcessor CropProcessor { get; set; }

    /// <summary>
    /// タスク処理を検査するオブジェクト
    /// </summary>
    [DataMember(Name = "inspector")]
    public ITaskInspector Inspector { get; set; }

    /// <summary>
    /// 固定マスク画像ファイル名を取得または設定する
    /// </summary>
    [DataMember(Name = "fixedMaskImageFileName")]
    public string FixedMaskImageFileName { get; set; }

    /// <summary>
    /// 子要素として登録されているタスクのリストを取得する
    /// </summary>
    [IgnoreDataMember]
    public System.Collections.Generic.IList<ImageProcessingTask> Children
    {
        // Returns the backing list itself, so callers that change the returned list change this
        // task's children.
        get => _Children;
        private set
        {
            // Copies the given items into a new list, so later changes to the caller's collection
            // do not reach this task; a null argument leaves the children as null.
            _Children = value != null
                ? [.. value]
                : null;
        }
    }

    /// <summary>
    /// [データ領域] 子要素として登録されているタスクのリスト
    /// </summary>
    [DataMember(Name = "children")]
    private System.Collections.Generic.List<ImageProcessingTask> _Children = [];

    /// <summary>
    /// 画像処理タスククラスの新しいインスタンスを生成する
    /// </summary>
    /// <param name="maskProcessor">マスク処理を行うオブジェクト</param>
    /// <param name="cropProcessor">クロップ処理を行うオブジェクト</param>
    /// <param name="fixedMaskImageFilePath">使用する固定マスク画像ファイルのパス</param>
    /// <param name="name">画像処理タスク名</param>
    protected ImageProcessingTask(IMaskProcessor maskProcessor, ICropProcessor cropProcessor, string fixedMaskImageFilePath, string name)
    {
        MaskProcessor = maskProcessor;
        CropProcessor = cropProcessor;
        // The argument is stored as a bare file name, which Initialize later resolves against the
        // runtime file's directory.
        FixedMaskImageFileName = fixedMaskImageFilePath;
        Name = name;

        // 固定マスク画像処理に置き換え
        if (MaskProcessor?.MaskType == MaskType.Fixed)
        {
            // Carries over IsInherit, ClassName and MaskColor from the given processor, so only
            // the mask source changes when the fixed mask replacement is made.
            MaskProcessor = new MaskFixedProcessor(FixedMaskImageFileName, maskProcessor.IsInherit)
            {
                ClassName = maskProcessor.ClassName,
                MaskColor = maskProcessor.MaskColor
            };
        }
    }

    /// <summary>
    /// 指定した画像を処理し、処理結果を出力する
    /// </summary>
    /// <param name="originalImage">元画像</param>
    /// <param name="imageBuffers">処理対象の画像バッファのリスト</param>
    /// <param name="taskOutputs">タスク出力のリスト</param>
    /// <param name="preprocessingImageBuffers">前処理済み画像バッファのリスト</param>
    public abstract IList<ProcessingImageBuffer> Process(IImage originalImage, IReadOnlyList<ProcessingImageBuffer> imageBuffers, IList<ITaskOutput> taskOutputs, List<ProcessingImageBuffer> preprocessingImageBuffers = null);

    /// <summary>
    /// 初期化
    /// </summary>
    public virtual void Initialize(string runtimeFilePath, string device = "", string pythonPath = null)
    {
        // Tasks whose mask processor is absent or not a MaskFixedProcessor have no fixed mask path
        // to resolve.
        if (MaskProcessor is MaskFixedProcessor maskFixedProcessor == false)
        {
            return;
        }
        // For example, runtime file "models/a.rt" and name "x_FixedMask.png" give
        // "models/x_FixedMask.png"; when GetDirectoryName returns null, the name is combined with
        // an empty string and stays as given.
        var maskFixedImageFilePath = FixedMaskImageFileName != null
            ? Path.Combine(Path.GetDirectoryName(runtimeFilePath) ?? string.Empty, FixedMaskImageFileName)
            : null;
        // A null file name sets the path to null rather than leaving any earlier value.
        maskFixedProcessor.MaskFixedImagePath = maskFixedImageFilePath;
    }

    /// <summary>
    /// ウォーミングアップを実行する
    /// </summary>
    /// <param name="imageChannelNum">画像のチャンネル数</param>
    public abstract void Warmup(int imageChannelNum);

    /// <summary>
    /// 解放処理を行う
    /// </summary>
    protected virtual void Release()
    {
        MaskProcessor?.Dispose();
        // Clearing the reference keeps later code from using a disposed processor.
        MaskProcessor = null;
    }

    #region データ領域

    /// <summary>
    /// 廃棄処理が完了しているか否かを示す
    /// </summary>
    private bool _DisposedValue;

    #endregion

    #region メソッド領域

    /// <summary>
    /// オブジェクトの破棄を行う
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        // A second Dispose call returns here, so Release runs at most once.
        if (_DisposedValue)
        {
            return;
        }

        // Release runs only on the explicit Dispose path, where disposing is true.
        if (disposing)
        {
            Release();
        }

        _DisposedValue = true;
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    #endregion
}
