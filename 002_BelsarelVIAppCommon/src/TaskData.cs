/*
 * Holds the saved settings of one inspection task: its type, classes, crop, mask and rule
 * settings, preprocessing options, training and prediction parameters, and the inspection
 * conditions built from them. Several setters raise the public event handlers only when the value
 * really changes, so observers can follow edits without polling. The inspector and the processing
 * parameters are built lazily from TaskType on first read and then cached, so TaskType must be set
 * before either is first read. The deserialization hooks fill in defaults, convert older stored
 * members into their current form and dispose the old objects. Class edits go through AppendClass,
 * RemoveClass, RenameClass and UpdateClassColor, which keep the inspection conditions and the
 * color cache in step with the class list.
 */
using Belsarel.VI.App.Common.Comparison;
using Belsarel.VI.App.Common.Comparison.ROI;
using Belsarel.VI.App.Common.Mask;
using Belsarel.VI.App.Common.RuleBase;
using Belsarel.VI.App.Common.RuleBase.Alignment;
using Belsarel.VI.App.Common.RuleBase.BarcodeReader;
using Belsarel.VI.App.Common.RuleBase.ImageProcessing;
using Belsarel.VI.App.Common.RuleBase.ImageTransformation;
using Belsarel.VI.App.Common.RuleBase.LuminanceClassification;
using Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing;
using Belsarel.VI.App.Common.RuleBase.ShapeExtraction;
using Belsarel.VI.App.Common.Training;
using Belsarel.VI.Core.Prediction.Image.Inspection;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;
using Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using Belsarel.VI.Core.Serialization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common;


/// <summary>タスク クラス</summary>
[Serializable]
[DataContract]
[KnownType(typeof(CropSegmentedRectProcessor))]
[KnownType(typeof(CropSegmentedAutoRectProcessor))]
[KnownType(typeof(CropClassifiedRectProcessor))]
[KnownType(typeof(CropFixedRectProcessor))]
[KnownType(typeof(CropNoneProcessor))]
[KnownType(typeof(CropContourFixedRectProcessor))]
[KnownType(typeof(CropAlignedRectProcessor))]
[KnownType(typeof(CropComparisonRectProcessor))]
[KnownType(typeof(MaskSegmentedProcessor))]
[KnownType(typeof(MaskFixedProcessor))]
[KnownType(typeof(MaskInheritanceProcessor))]
[KnownType(typeof(MaskSegmentedParameter))]
[KnownType(typeof(MaskFixedParameter))]
[KnownType(typeof(MaskInheritanceParameter))]
[KnownType(typeof(SegmentationProcessingParameters))]
[KnownType(typeof(ClassificationProcessingParameters))]
[KnownType(typeof(TextDetectionProcessingParameters))]
[KnownType(typeof(ShapeExtractionProcessingParameters))]
[KnownType(typeof(AlignmentProcessingParameters))]
[KnownType(typeof(BarcodeReaderProcessingParameters))]
[KnownType(typeof(ROIComparisonProcessingParameters))]
[KnownType(typeof(TaskInspector))]
[KnownType(typeof(RuleBaseDataList))]
[KnownType(typeof(ImageProcessingDataList))]
[KnownType(typeof(ScoreMapProcessingDataList))]
[KnownType(typeof(ShapeExtractionDataList))]
[KnownType(typeof(AlignmentDataList))]
[KnownType(typeof(LuminanceClassificationDataList))]
[KnownType(typeof(ImageTransformationDataList))]
[KnownType(typeof(BarcodeReaderDataList))]
[KnownType(typeof(RuleBaseParameterList))]
[KnownType(typeof(ImageProcessingParameterList))]
[KnownType(typeof(ScoreMapProcessingParameterList))]
[KnownType(typeof(ShapeExtractionParameterList))]
[KnownType(typeof(AlignmentParameterList))]
[KnownType(typeof(LuminanceClassificationParameterList))]
[KnownType(typeof(ImageTransformationParameterList))]
[KnownType(typeof(BarcodeReaderParameterList))]
[KnownType(typeof(AnalysisTrainingArea))]
[KnownType(typeof(FreeTrainingArea))]
[KnownType(typeof(GridTrainingArea))]
[KnownType(typeof(ComparisonParameterList))]
[KnownType(typeof(ROIParameterList))]
public class TaskData
{
    /// <summary>既定のガンマ値</summary>
    [IgnoreDataMember]
    public const double DefaultGammaValue = 2.0;

    /// <summary>タスク名</summary>
    [DataMember(Name = "name")]
    private string _Name;

    /// <summary>タスク名</summary>
    public string Name
    {
        get => _Name;
        set
        {
            // Assigning the same name returns early, so no rename event fires for a no-op
            // assignment.
            if (_Name == value)
            {
                return;
            }
            // The old name is kept so that the event args can carry it. Handlers see the new name
            // on the task and the previous name in the args.
            var beforeName = _Name;
            _Name = value;
            TaskNameUpdated?.Invoke(this, new RenameTaskEventArgs(this, beforeName));
        }
    }

    /// <summary>タスクの種類</summary>
    [DataMember(Name = "type")]
    private TaskType _TaskType;

    /// <summary>タスク種別</summary>
    public TaskType TaskType
    {
        get => _TaskType;
        set
        {
            // The switch below runs on every assignment, even when the type is unchanged.
            // Assigning the same type again therefore overwrites any epoch edits made since. The
            // cached TaskInspector and ProcessingParameters are not reset here; they keep whatever
            // was built for the earlier type.
            _TaskType = value;
            // Types without a case here, such as TextDetection or Alignment, only store the type
            // and leave the training parameters as they were.
            switch (value)
            {
                case TaskType.Classification:
                case TaskType.LuminanceClassification:
                case TaskType.Segmentation:
                    // Classification, luminance classification and segmentation all load the same
                    // general epoch default.
                    TrainingParameters.Epoch = TrainingParameters.DefaultEpoch;
                    break;
                case TaskType.AnomalyDetection:
                    // Anomaly detection forces the Glass model type, which raises
                    // AnomalyDetectionModelTypeUpdated if the type was different. It then loads
                    // the Glass-specific epoch default.
                    AnomalyDetectionModelType = AnomalyDetectionModelType.Glass;
                    TrainingParameters.Epoch = TrainingParameters.DefaultAnomalyDetectionGlassEpoch;
                    // Flips, scaling and distortion are switched off for anomaly detection.
                    // Switching back to another type later does not turn them on again, because
                    // the other cases set only Epoch.
                    TrainingParameters.HorizontalFlip = false;
                    TrainingParameters.VerticalFlip = false;
                    TrainingParameters.Scale = 0;
                    TrainingParameters.Distortion = 0;
                    break;
            }
        }
    }

    /// <summary>プロセス種類</summary>
    [IgnoreDataMember]
    public TaskCategory TaskCategory => TaskTypeExtend.GetCategory(TaskType);

    /// <summary>機械学習に使用できる画像数</summary>
    public int TrainableImageCount
    {
        get
        {
            // The count is 2 for classification, luminance classification and segmentation, 30 for
            // anomaly detection and 0 for every other type.
            return TaskType switch
            {
                TaskType.Classification or TaskType.LuminanceClassification or TaskType.Segmentation => 2,
                TaskType.AnomalyDetection => 30,
                _ => 0,
            } ;
        }
    }

    /// <summary>root側は常にfalseを返す</summary>
    public bool HasParent() => TaskType switch
    {
        TaskType.TextDetection or TaskType.ShapeExtraction => false,
        _ => true
    };

    /// <summary>
    /// クラスリスト
    /// </summary>
    [DataMember(Name = "classes")]
    private List<ClassData> _ClassList = new();

    /// <summary>備考</summary>
    [DataMember(Name = "comment")]
    private string _Comment;

    /// <summary>備考</summary>
    public string Comment
    {
        get => _Comment;
        set
        {
            // Equal text returns early. When the text changes, the event args pass false for the
            // flag that CallProcessingParametersValueUpdatedEvent calls affectResult.
            if (_Comment == value)
            {
                return;
            }
            _Comment = value;
            CommentUpdated?.Invoke(this, new(UpdateTaskEventArgs.UpdateTypes.Comment, this, false));
        }
    }

    /// <summary>使用する切り出し範囲</summary>
    [DataMember(Name = "cropProcessor")]
    public ICropProcessor CropProcessor { get; set; }

    /// <summary>使用するマスク</summary>
    [DataMember(Name = "maskProcessor")]
    public IMaskProcessor MaskProcessor { get; set; }

    /// <summary>使用するマスク</summary>
    [DataMember(Name = "maskParameter")]
    public IMaskParameter MaskParameter { get; set; }

    /// <summary>親タスク名</summary>
    [DataMember(Name = "parentTaskName")]
    private string _ParentTaskName;

    /// <summary>親タスク名称</summary>
    public string ParentTaskName
    {
        get => _ParentTaskName;
        set
        {
            // The value is stored only when it differs, and no event is raised for this change.
            if (_ParentTaskName != value)
            {
                _ParentTaskName = value;
            }
        }
    }

    /// <summary>親タスククラス名</summary>
    [DataMember(Name = "parentTaskUseClassNames")]
    private IList<string> _ParentTaskUseClassNames;

    /// <summary>親タスク使用クラス名一覧</summary>
    public IReadOnlyList<string> ParentTaskUseClassNames
    {
        get => (IReadOnlyList<string>)_ParentTaskUseClassNames;
        set
        {
            if (_ParentTaskUseClassNames == value)
            {
                return;
            }
            // When either side is null, the new reference is stored directly; this also covers
            // clearing the list with null.
            if ((_ParentTaskUseClassNames == null) || (value == null))
            {
                // The cast requires the incoming list to also implement IList<string>, which
                // List<string> and arrays do.
                _ParentTaskUseClassNames = (IList<string>)value;
            }
            else
            {
                // For lists of equal length, only a difference at some index replaces the stored
                // list. For example, stored [A,B] with a new [A,B] instance keeps the old
                // instance, while [B,A] replaces it. Lists of different length are always
                // replaced.
                if (_ParentTaskUseClassNames.Count == value.Count)
                {
                    if (value.Where((a, b) => _ParentTaskUseClassNames[b] != a).Any())
                    {
                        _ParentTaskUseClassNames = (IList<string>)value;
                    }
                }
                else
                {
                    _ParentTaskUseClassNames = (IList<string>)value;
                }
            }
        }
    }

    /// <summary>クラス名一覧</summary>
    public IList<string> ClassNames => ClassList?.Any() == true ? ClassList.Select(a => a.ClassName).ToList() : null;

    /// <summary>クラスデータ一覧</summary>
    public IReadOnlyList<ClassData> ClassList => _ClassList;

    /// <summary>プリセットをインポートした時のパスを格納する。</summary>
    [DataMember(Name = "presetImportDataPath")]
    private string _PresetImportDataPath;

    /// <summary>プリセットをインポートした時のパスを格納する。</summary>
    public string PresetImportDataPath
    {
        get => _PresetImportDataPath;
        set
        {
            if (_PresetImportDataPath != value)
            {
                _PresetImportDataPath = value;
            }
        }
    }

    /// <summary>同一プリセットファイルは更新されたか判定する用、最後の更新日時</summary>
    [DataMember(Name = "presetLastUpdated")]
    private DateTime _PresetLastUpdated = DateTimeOffset.FromUnixTimeSeconds(0).LocalDateTime;

    // Starts at the Unix epoch (time zero) converted to local time, both from the field
    // initializer and from OnDeserializing. The setter stores a new value without raising an
    // event.
    public DateTime PresetLastUpdated
    {
        get => _PresetLastUpdated;
        set
        {
            if (_PresetLastUpdated != value)
            {
                _PresetLastUpdated = value;
            }
        }
    }

    /// <summary>タスクの事前条件</summary>
    [DataMember(Name = "taskInspector")]
    private ITaskInspector _TaskInspector;

    /// <summary>ルール</summary>
    [DataMember(Name = "ruleBaseDataList")]
    public IRuleBaseDataList RuleBaseDataList { get; set; }

    /// <summary>タスクの事前条件</summary>
    public ITaskInspector TaskInspector
    {
        get
        {
            // The inspector is built only once. Later changes to TaskType or to the class list do
            // not rebuild it, so RemoveClass and RenameClass update its conditions in place.
            if (_TaskInspector != null)
            {
                return _TaskInspector;
            }
            _TaskInspector = new TaskInspector();
            // Every case below creates exactly one item, so a freshly built inspector always holds
            // a single item.
            ITaskInspectionItem item = null;
            switch (TaskType)
            {
                case TaskType.Segmentation:
                case TaskType.AnomalyDetection:
                    item = new TaskInspectionItem();
                    item.AppendCondition(new SegmentationInspectionItemCondition());
                    break;
                case TaskType.Classification:
                case TaskType.LuminanceClassification:
                    item = new TaskInspectionItem();
                    // The classification condition starts on the first class name, or on null when
                    // the task has no classes yet, so class order decides the default target.
                    item.AppendCondition(new ClassificationInspectionItemCondition()
                    {
                        ClassName = ClassNames?.FirstOrDefault()
                    });
                    break;
                case TaskType.ShapeExtraction:
                    item = new TaskInspectionItem();
                    item.AppendCondition(new ShapeExtractionInspectionItemCondition());
                    break;
                case TaskType.TextDetection:
                    item = new TaskInspectionItem();
                    item.AppendCondition(new TextDetectionInspectionItemCondition());
                    break;
                case TaskType.Alignment:
                    // Alignment is the only type here that uses the dedicated
                    // AlignmentTaskInspectionItem instead of TaskInspectionItem.
                    item = new AlignmentTaskInspectionItem();
                    item.AppendCondition(new AlignmentInspectionItemCondition());
                    break;
                case TaskType.BarcodeReader:
                    item = new TaskInspectionItem();
                    item.AppendCondition(new BarcodeReaderInspectionItemCondition());
                    break;
                case TaskType.ROIComparison:
                    item = new TaskInspectionItem();
                    item.AppendCondition(new ROIComparisonInspectionItemCondition());
                    break;
                // Score-map processing reuses the segmentation condition rather than a condition
                // of its own.
                case TaskType.ScoreMapProcessing:
                    item = new TaskInspectionItem();
                    item.AppendCondition(new SegmentationInspectionItemCondition());
                    break;
                default:
                    // Any other type gets an item with no condition.
                    item = new TaskInspectionItem();
                    break;
            }
            _TaskInspector.AppendItem(item);
            return _TaskInspector;
        }
        // Assigning null makes the next read build a fresh default inspector for the current
        // TaskType.
        set => _TaskInspector = value;
    }

    /// <summary>機械学習パラメータ</summary>
    [DataMember(Name = "trainingParameters")]
    public TrainingParameters TrainingParameters { get; set; } = new();

    /// <summary>予測パラメータ</summary>
    [DataMember(Name = "predictionParameter")]
    public PredictionParameter PredictionParameter { get; set; } = new(true);

    /// <summary>異常検知モデル種類</summary>
    public static readonly AnomalyDetectionModelType DefaultAnomalyDetectionModelType;

    /// <summary>異常検知モデル種類</summary>
    [DataMember(Name = "anomalyDetectionModelType")]
    private AnomalyDetectionModelType _AnomalyDetectionModelType = DefaultAnomalyDetectionModelType;

    /// <summary>異常検知モデル種類</summary>
    public AnomalyDetectionModelType AnomalyDetectionModelType
    {
        get => _AnomalyDetectionModelType;
        set
        {
            // An unchanged model type returns early, so the TaskType setter raises this event only
            // when it actually switches the type to Glass.
            if (_AnomalyDetectionModelType == value)
            {
                return;
            }
            _AnomalyDetectionModelType = value;
            AnomalyDetectionModelTypeUpdated?.Invoke(this, new(UpdateTaskEventArgs.UpdateTypes.AnomalyDetectionModelType, this, false));
        }
    }

    /// <summary>タスク名更新イベント</summary>
    public EventHandler<RenameTaskEventArgs> TaskNameUpdated { get; set; }

    /// <summary>クラス更新イベント</summary>
    public EventHandler<UpdateClassEventArgs> ClassUpdated { get; set; }

    /// <summary>トレーニングステータス更新イベント</summary>
    public EventHandler<UpdateTaskEventArgs> TrainingStatusUpdated { get; set; }

    /// <summary>アノテーションの色更新イベントントリガー</summary>
    public EventHandler<UpdateTaskEventArgs> AnnotationColorUpdated { get; set; }

    /// <summary>処理(予測または学習)のパラメータ更新イベントトリガー</summary>
    public EventHandler<UpdateTaskEventArgs> ProcessingParametersValueUpdated { get; set; }

    /// <summary>切り出しを実施する処理設定の更新イベントトリガー</summary>
    public EventHandler<UpdateTaskEventArgs> CropProcessorUpdated { get; set; }

    /// <summary>コメント更新イベント</summary>
    public EventHandler<UpdateTaskEventArgs> CommentUpdated { get; set; }

    /// <summary>異常検知モデル種類更新イベント</summary>
    public EventHandler<UpdateTaskEventArgs> AnomalyDetectionModelTypeUpdated { get; set; }

    /// <summary>
    /// 処理(予測または学習)のパラメータ更新イベントを発行します。
    /// </summary>
    /// <param name="affectResult"></param>
    public void CallProcessingParametersValueUpdatedEvent(bool affectResult)
    {
        // Setting ProcessingParameters raises no event, so code that edits the parameter object in
        // place calls this method to notify observers. The affectResult flag is passed through to
        // the args unchanged.
        ProcessingParametersValueUpdated?.Invoke(this, new(UpdateTaskEventArgs.UpdateTypes.ProcessingParameters, this, affectResult));
    }

    /// <summary>トレーニングステータスを取得または設定します</summary>
    private TrainingStatus _TrainingStatus;

    /// <summary>トレーニングステータスを取得または設定します</summary>
    public TrainingStatus TrainingStatus
    {
        get => _TrainingStatus;
        set
        {
            // The backing field has no DataMember, so a data-contract serializer does not store
            // the status. The event fires only when the status changes.
            if (value == _TrainingStatus)
            {
                return;
            }
            _TrainingStatus = value;
            TrainingStatusUpdated?.Invoke(this, new(UpdateTaskEventArgs.UpdateTypes.TrainingStatus, this, false));
        }
    }

    /// <summary>GammaLUTの適用バイアス</summary>
    [DataMember(Name = "gammaValue")]
    public double? GammaValue { get; set; }

    /// <summary>適用する処理のパラメータ</summary>
    [DataMember(Name = "processingParameters")]
    private IProcessingParameters _ProcessingParameters;

    /// <summary>適用する処理のパラメータ</summary>
    public IProcessingParameters ProcessingParameters
    {
        get
        {
            // Once built or assigned, the object is returned as is, even if TaskType has changed
            // since.
            if (_ProcessingParameters != null)
            {
                return _ProcessingParameters;
            }
            // Classification and luminance classification share the classification parameters.
            // Segmentation, score-map processing and anomaly detection share the segmentation
            // parameters. Types not listed leave the field null, so the getter returns null and
            // tries again on every read.
            switch (TaskType)
            {
                case TaskType.Classification:
                case TaskType.LuminanceClassification:
                    _ProcessingParameters = new ClassificationProcessingParameters();
                    break;
                case TaskType.Segmentation:
                case TaskType.ScoreMapProcessing:
                case TaskType.AnomalyDetection:
                    _ProcessingParameters = new SegmentationProcessingParameters();
                    break;
                case TaskType.TextDetection:
                    _ProcessingParameters = new TextDetectionProcessingParameters();
                    break;
                case TaskType.ShapeExtraction:
                    _ProcessingParameters = new ShapeExtractionProcessingParameters();
                    break;
                case TaskType.Alignment:
                    _ProcessingParameters = new AlignmentProcessingParameters();
                    break;
                case TaskType.BarcodeReader:
                    _ProcessingParameters = new BarcodeReaderProcessingParameters();
                    break;
                case TaskType.ROIComparison:
                    _ProcessingParameters = new ROIComparisonProcessingParameters();
                    break;
            }
            return _ProcessingParameters;
        }
        // Assigning null lets the next read build a default object from the current TaskType.
        set => _ProcessingParameters = value;
    }

    /// <summary>処理するビット数をアプリ側に送信する場合</summary>
    [DataMember(Name = "isGrayscale")]
    public bool IsGrayscale { get; set; } = false;

    /// <summary>リサイズするサイズ値を取得または設定します</summary>
    [DataMember(Name = "resizeSize")]
    public int? ResizeSize { get; set; }

    /// <summary>
    /// ヒストグラム平坦化処理の近傍サイズ
    /// 正の3以上の奇数を指定、nullの時は処理を行わない
    /// </summary>
    [DataMember(Name = "applyHistTileSize")]
    public int? ApplyHistTileSize { get; set; }

    /// <summary>差分画像を生成するかどうか</summary>
    [DataMember(Name = "useDifference")]
    public bool UseDifference { get; set; }

    /// <summary>対象との差分を得るための基準画像</summary>
    [DataMember(Name = "constituteDifferenceImages")]
    public List<string> ConstituteDifferenceImages { get; set; }

    /// <summary>対象との差分を得るための基準画像</summary>
    [IgnoreDataMember]
    public string DifferenceTemplateImageFilePath { get; set; }

    [IgnoreDataMember]
    public const string DifferenceTemplateImageFileName = "DifferenceTemplate.png";

    /// <summary>固定マスクの基となる画像ファイルパス</summary>
    [IgnoreDataMember]
    public string FixedMaskTemplateImageFilePath { get; set; }

    [IgnoreDataMember]
    public const string FixedMaskTemplateImageFileName = "FixedMaskTemplate.png";

    /// <summary>位置合わせの基とする対象のテンプレート画像ファイルパス</summary>
    [IgnoreDataMember]
    public string AlignmentTemplateImageFilePath { get; set; }

    /// <summary>位置合わせの基とする対象のテンプレート画像ファイルファイル名</summary>
    [IgnoreDataMember]
    public const string AlignmentTemplateImageFileName = "AlignmentTemplateImage.png";

    /// <summary>位置合わせの基とする対象のテンプレートのマスク画像ファイルパス</summary>
    [IgnoreDataMember]
    public string AlignmentTemplateMaskImageFilePath { get; set; }

    /// <summary>位置合わせの基とする対象のテンプレートのマスク画像ファイルファイル名</summary>
    [IgnoreDataMember]
    public const string AlignmentTemplateMaskImageFileName = "AlignmentTemplateMaskImage.png";

    /// <summary>ルール基盤データ一式</summary>
    [DataMember(Name = "ruleBaseParameterList")]
    public IRuleBaseParameterList RuleBaseParameterList { get; set; }

    /// <summary>比較用のデータ一式</summary>
    [DataMember(Name = "comparisonParameterList")]
    public IComparisonParameterList ComparisonParameterList { get; set; }

    /// <summary>トレーニング範囲用データ</summary>
    [DataMember(Name = "trainingArea")]
    public ITrainingArea TrainingArea { get; set; }

    /// <summary>アノテーションの色</summary>
    private Color _AnnotationColor = Color.Red;

    /// <summary>アノテーションの色</summary>
    [IgnoreDataMember]
    public Color AnnotationColor
    {
        // Setting the color always raises AnnotationColorUpdated, even when the same color is
        // assigned again, unlike the change-checked setters above.
        get => _AnnotationColor;
        set
        {
            _AnnotationColor = value;
            AnnotationColorUpdated?.Invoke(this, new(UpdateTaskEventArgs.UpdateTypes.AnnotationColor, this, false));
        }
    }

    // Stores the annotation color in the data contract as an HTML color string, since the Color
    // property itself is ignored. Named colors such as Red are written as their name and other
    // colors as #RRGGBB, so alpha is not kept.
    [DataMember(Name = "annotationColor")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public string ConvertColorFromString
    {
        get => ColorTranslator.ToHtml(_AnnotationColor);
        // Writes the field directly, so loading a color from the stream raises no
        // AnnotationColorUpdated event.
        set => _AnnotationColor = ColorTranslator.FromHtml(value);
    }

    // Defaults to enabled both here and in OnDeserializing, so stored data without this member
    // loads as enabled.
    [DataMember(Name = "isEnabled")]
    public bool IsEnabled { get; set; } = true;

    /// <summary>面積ランクがNGを返した時に親の判定結果を使うかのフラグ</summary>
    [DataMember(Name = "useParentAreaThreshold")]
    public bool UseParentAreaThreshold { get; set; } = true;

    /// <summary>スコアランクがNGを返した時に親の判定結果を使うかのフラグ</summary>
    [DataMember(Name = "useParentScoreThreshold")]
    public bool UseParentScoreThreshold { get; set; } = true;

    /// <summary>シリアライズ前にデフォルト値を設定(除く null)</summary>
    /// <param name="context"></param>
    [OnDeserializing]
    private void OnDeserializing(StreamingContext context)
    {
        // A data-contract serializer runs neither constructors nor field initializers. Defaults
        // for members that may be missing from the stream are therefore set here, before the
        // stored values overwrite them.
        AnnotationColor = Color.Red;
        IsEnabled = true;
        // On load, UseParentAreaThreshold defaults to false, while new instances start with true.
        // Stored data without this member therefore loads with it off, matching
        // ResetUseParentFlag.
        UseParentAreaThreshold = false;
        UseParentScoreThreshold = true;
        // Loaded tasks start from a PredictionParameter constructed with false, whereas new
        // instances use true.
        PredictionParameter = new PredictionParameter(false);
        PresetImportDataPath = string.Empty;
        PresetLastUpdated = DateTimeOffset.FromUnixTimeSeconds(0).LocalDateTime;
    }

    /// <summary>
    /// シリアライズ後の後処理
    /// v2.9.4以前の処理ツールとの後方互換用
    /// </summary>
    /// <param name="context"></param>
    [OnDeserialized]
    private void OnDeserialized(StreamingContext context)
    {
        // Each class for which IsFoundColor is false gets the palette color for its position. For
        // example, the third class in the list takes the color for index 2.
        for (int index = 0; index < _ClassList.Count; index++)
        {
            if (!ClassList[index].IsFoundColor)
            {
                ClassList[index].UpdateClassColor(TaskColor.GetClassColorByIndex(index));
            }
        }

        // An older stored MaskProcessor is converted into the matching MaskParameter, but only
        // when no parameter was stored; a stored parameter takes precedence.
        if (MaskProcessor != null)
        {
            if (MaskParameter == null)
            {
                switch (MaskProcessor)
                {
                    case MaskSegmentedProcessor maskSegmentedProcessor:
                        // Every segmented-mask setting, including the separate X and Y morphology
                        // sizes, is carried over into the parameter one to one.
                        MaskParameter = new MaskSegmentedParameter(
                            maskSegmentedProcessor.ClassName, maskSegmentedProcessor.MaskColor, maskSegmentedProcessor.IsInherit,
                            maskSegmentedProcessor.Threshold, maskSegmentedProcessor.IsInverse,
                            maskSegmentedProcessor.IsFill, maskSegmentedProcessor.FillMinArea, maskSegmentedProcessor.FillMaxArea,
                            maskSegmentedProcessor.MorphologySize,
                            maskSegmentedProcessor.IsSeparateKernels,
                            maskSegmentedProcessor.MorphologySizeX, maskSegmentedProcessor.MorphologySizeY
                            );
                        break;
                    case MaskFixedProcessor maskFixedProcessor:
                        // FixedMaskTemplateImageFilePath is not read from the stream, so it has
                        // not been restored at this point when it is passed in.
                        MaskParameter = new MaskFixedParameter(maskFixedProcessor.ClassName, maskFixedProcessor.MaskColor, maskFixedProcessor.IsInherit, FixedMaskTemplateImageFilePath);
                        break;
                    case MaskInheritanceProcessor maskInheritanceProcessor:
                        MaskParameter = new MaskInheritanceParameter(maskInheritanceProcessor.ClassName, maskInheritanceProcessor.MaskColor);
                        break;
                }
            }
            // The processor is disposed and cleared even when its type matched no case. After
            // loading, only MaskParameter remains and a later save holds no processor.
            MaskProcessor.Dispose();
            MaskProcessor = null;
        }

        // The older RuleBaseDataList is converted the same way: a stored RuleBaseParameterList
        // takes precedence, and otherwise the matching DataToParameter builds one from the data
        // list type.
        if (RuleBaseDataList != null)
        {
            if (RuleBaseParameterList == null)
            {
                switch (RuleBaseDataList)
                {
                    case ImageProcessingDataList imageProcessingDataList:
                        RuleBaseParameterList = ImageProcessingParameterList.DataToParameter(imageProcessingDataList);
                        break;
                    case ScoreMapProcessingDataList scoreMapProcessingDataList:
                        RuleBaseParameterList = ScoreMapProcessingParameterList.DataToParameter(scoreMapProcessingDataList);
                        break;
                    case ShapeExtractionDataList shapeExtractionDataList:
                        RuleBaseParameterList = ShapeExtractionParameterList.DataToParameter(shapeExtractionDataList);
                        break;
                    case AlignmentDataList alignmentDataList:
                        RuleBaseParameterList = AlignmentParameterList.DataToParameter(alignmentDataList);
                        break;
                    case LuminanceClassificationDataList luminanceClassificationDataList:
                        RuleBaseParameterList = LuminanceClassificationParameterList.DataToParameter(luminanceClassificationDataList);
                        break;
                    case ImageTransformationDataList imageTransformationDataList:
                        RuleBaseParameterList = ImageTransformationParameterList.DataToParameter(imageTransformationDataList);
                        break;
                    case BarcodeReaderDataList barcodeReaderDataList:
                        RuleBaseParameterList = BarcodeReaderParameterList.DataToParameter(barcodeReaderDataList);
                        break;
                }
            }
            // As with the mask, the data list is disposed and cleared in every case, so only
            // RuleBaseParameterList survives loading.
            RuleBaseDataList.Dispose();
            RuleBaseDataList = null;
        }

        // Segmentation and anomaly detection tasks always finish loading with a training area,
        // defaulting to AnalysisTrainingArea when none was stored.
        if (TaskType == TaskType.Segmentation ||
            TaskType == TaskType.AnomalyDetection)
        {
            if (TrainingArea == null)
            {
                TrainingArea = new AnalysisTrainingArea();
            }
        }
    }

    /// <summary>
    /// デフォルトクラスを取得します。
    /// </summary>
    /// <param name="unknownClassName"></param>
    /// <returns></returns>
    public static ClassData GetUnknownClass(string unknownClassName)
    {
        // Builds a new class on each call with the shared unknown color and marks it as the
        // unknown class. The class is not added to any task.
        var unknownClass = new ClassData(unknownClassName, TaskColor.UnknownColor);
        unknownClass.SetUnknownClass();
        return unknownClass;
    }

    /// <summary>
    /// クラス名を未割当とした名称を取得します。
    /// </summary>
    /// <returns></returns>
    public string GetUnknownClassName(string defaultName)
    {
        // Only luminance classification rule parameters supply their own unknown-class name; in
        // every other case the caller's default is returned.
        return this.RuleBaseParameterList is LuminanceClassificationParameterList luminanceClassificationParameterList ?
            luminanceClassificationParameterList.UnknownClassName :
           defaultName;
    }

    /// <summary>
    /// クラスリストに追加します。
    /// </summary>
    /// <param name="classData"></param>
    public void AppendClass(ClassData classData)
    {
        if (classData == null)
        {
            throw new ArgumentNullException(nameof(classData));
        }
        // There is no duplicate check, so appending the same instance twice lists it twice.
        // GetClassColors then keeps one entry for it.
        _ClassList.Add(classData);
        ClassUpdated?.Invoke(this, new(UpdateTaskEventArgs.UpdateTypes.AppendClass, this, classData));
    }

    /// <summary>
    /// クラスリストから削除します。
    /// </summary>
    /// <param name="classData"></param>
    public void RemoveClass(ClassData classData)
    {
        if (classData == null)
        {
            throw new ArgumentNullException(nameof(classData));
        }
        // A class not in the list returns silently and raises no event.
        if (!_ClassList.Contains(classData))
        {
            return;
        }
        // The class is removed before the conditions are updated, so the fallback name below is
        // chosen from the remaining classes.
        _ClassList.Remove(classData);

        // クラスを削除したため、このクラスを条件とした判定がいずれかあった場合は対象の判定を削除する。
        var classificationInspectionItemConditions = TaskInspector.Items
            .SelectMany(taskInspectionItem => taskInspectionItem.Conditions)
            .OfType<ClassificationInspectionItemCondition>()
            .Where(taskInspectionItemCondition => taskInspectionItemCondition.ClassName == classData.ClassName);

        // Conditions that targeted the removed name move to the first remaining class name, or to
        // null when no class is left. For example, removing A from [A,B] points them at B. Reading
        // TaskInspector above builds the default inspector if none existed yet.
        foreach (var taskInspectionItemCondition in classificationInspectionItemConditions)
        {
            taskInspectionItemCondition.ClassName = ClassNames?.FirstOrDefault();
        }

        // _ClassColors is not pruned here; GetClassColors notices the change in count and rebuilds
        // the cache.
        ClassUpdated?.Invoke(this, new(UpdateTaskEventArgs.UpdateTypes.RemoveClass, this, classData));
    }

    /// <summary>
    /// クラス名を更新します
    /// </summary>
    /// <param name="classData"></param>
    /// <param name="className"></param>
    public void RenameClass(ClassData classData, string className)
    {
        if (classData == null)
        {
            throw new ArgumentNullException(nameof(classData));
        }
        // The old name is captured before renaming, because both the condition match and the event
        // need it.
        var beforeClassName = classData.ClassName;
        classData?.UpdateClassName(className);

        // クラスが変更されたため使用中の判定があった場合は対象の名称を変更する。
        var classificationInspectionItemConditions = TaskInspector.Items
            .SelectMany(taskInspectionItem => taskInspectionItem.Conditions)
            .OfType<ClassificationInspectionItemCondition>()
            .Where(taskInspectionItemCondition => taskInspectionItemCondition.ClassName == beforeClassName);

        // For example, renaming Classification_0 to OK rewrites every classification condition
        // naming Classification_0 in all inspector items and leaves conditions on other classes
        // untouched.
        foreach (var taskInspectionItemCondition in classificationInspectionItemConditions)
        {
            taskInspectionItemCondition.ClassName = className;
        }

        ClassUpdated?.Invoke(this, new RenameClassEventArgs(this, classData, beforeClassName));
    }

    /// <summary>
    /// クラスに処理名に対応した色を設定します。
    /// </summary>
    /// <param name="classData"></param>
    /// <param name="color"></param>
    /// <exception cref="ArgumentNullException"></exception>
    public void UpdateClassColor(ClassData classData, Color color)
    {
        if (classData == null)
        {
            throw new ArgumentNullException(nameof(classData));
        }
        classData.UpdateClassColor(color);
        // When the cache has been built, it is updated in place, so callers holding the dictionary
        // see the new color without a rebuild.
        if (_ClassColors != null)
        {
            _ClassColors[classData] = color;
        }
        ClassUpdated?.Invoke(this, new(UpdateTaskEventArgs.UpdateTypes.ClassColors, this, classData));
    }

    /// <summary>
    /// 新しいクラスを取得します。
    /// </summary>
    /// <returns></returns>
    public ClassData GetNewClass()
    {
        // The color index is the current class count, so with two classes the new one takes
        // palette index 2. The class is only created here, not appended.
        return new ClassData(GetNewClassName(), TaskColor.GetClassColorByIndex(ClassList.Count));
    }
    /// <summary>
    /// クラスリスト内で重複しない名称を取得します。
    /// </summary>
    /// <returns></returns>
    private string GetNewClassName()
    {
        var index = 0;
        // Names are the task type name, an underscore and a counter formatted with the current
        // culture.
        var newClassName = TaskType.ToString() + "_" + index.ToString(System.Globalization.CultureInfo.CurrentCulture);

        var list = this.ClassList.Select(a => a.ClassName).ToList();
        // Tries 0, 1, 2 and so on and stops at the first name not in use. With Segmentation_0 and
        // Segmentation_2 present, the result is Segmentation_1. The comparison is ordinal and
        // case-sensitive.
        while (list.Contains(newClassName))
        {
            index++;
            newClassName = TaskType.ToString() + "_" + index.ToString(System.Globalization.CultureInfo.CurrentCulture);
        }
        return newClassName;
    }

    /// <summary>タスクに対応したクラス色辞書</summary>
    [NonSerialized]
    private Dictionary<ClassData, Color> _ClassColors;

    /// <summary>
    /// タスクに対応したクラス色辞書を取得します。
    /// </summary>
    /// <returns></returns>
    public Dictionary<ClassData, Color> GetClassColors()
    {
        // キャッシュ済みで件数と全クラスが一致している場合はキャッシュを返す
        if (_ClassColors != null && ClassList.Count == _ClassColors.Count && ClassList.All(_ClassColors.ContainsKey))
        {
            // The same dictionary instance is returned each time, so all callers share the cache
            // and can alter it.
            return _ClassColors;
        }

        // The rebuild reads each class's own ClassColor, so entries changed directly in the old
        // dictionary are discarded.
        _ClassColors = new Dictionary<ClassData, Color>();
        foreach (var clasKeyValue in ClassList)
        {
            // The guard skips a class instance listed twice. The dictionary then stays smaller
            // than the list, the cache check above fails, and this rebuild repeats on every call.
            if (!_ClassColors.ContainsKey(clasKeyValue))
            {
                _ClassColors.Add(clasKeyValue, clasKeyValue.ClassColor);
            }
        }
        return _ClassColors;
    }

    /// <summary>
    /// 親タスク使用フラグパラメータの初期化
    /// </summary>
    public void ResetUseParentFlag()
    {
        // These are the same values that OnDeserializing applies to loaded tasks.
        UseParentAreaThreshold = false;
        UseParentScoreThreshold = true;
    }


    /// <summary>
    /// コピーオブジェクトを生成
    /// </summary>
    /// <returns></returns>
    public TaskData Clone()
    {
        // Makes a deep copy by a JSON round trip. The copy shares no object references with this
        // instance for the members that are written, and anything the serializer does not write is
        // absent from the copy.
        return JsonSerializer.FromJsonString<TaskData>(JsonSerializer.ToJsonString(this));
    }

    /// <summary>
    /// 指定した別の <see cref="TaskData"/> から 前処理 (切り出し行程) に関する設定を引き継ぐ。
    /// </summary>
    /// <param name="other">
    /// 設定元の <see cref="TaskData"/>。null の場合は何もせず false を返す。
    /// <see cref="TaskType"/> が一致し、かつ <see cref="TaskCategory"/> が
    /// <see cref="TaskCategory.MachineLearning"/> でない場合もコピーは行われない。
    /// </param>
    /// <returns>
    /// 設定の引き継ぎが行われた場合は true、条件が合わずスキップされた場合は false。
    /// </returns>
    public bool TryApplyPreprocessingSettingsFrom(TaskData other)
    {
        if (other == null)
        {
            return false;
        }
        if (this.TaskType != other.TaskType)
        {
            return false;
        }
        // Only machine-learning tasks take these settings. Since the types already match, both
        // tasks have the same category.
        if (this.TaskCategory != TaskCategory.MachineLearning)
        {
            return false;
        }

        // Copying starts here, before the segmentation check below. A false return from that check
        // leaves these fields already overwritten.
        this.IsGrayscale = other.IsGrayscale;
        this.ResizeSize = other.ResizeSize;
        this.GammaValue = other.GammaValue;
        this.ApplyHistTileSize = other.ApplyHistTileSize;
        this.UseDifference = other.UseDifference;
        // The difference template and image list are copied only when difference is on; otherwise
        // this task keeps its own values. The list is copied into a new list, so later edits to
        // either task's list do not affect the other.
        if (this.UseDifference)
        {
            this.DifferenceTemplateImageFilePath = other.DifferenceTemplateImageFilePath;
            this.ConstituteDifferenceImages = other.ConstituteDifferenceImages.ToList();
        }
        if (this.TaskType == TaskType.Segmentation ||
            this.TaskType == TaskType.AnomalyDetection)
        {
            // Both tasks must expose SegmentationProcessingParameters. Reading the property
            // creates them if they are still unset, so a mismatch arises only when another type
            // was assigned.
            if (this.ProcessingParameters is not SegmentationProcessingParameters thisSeg ||
                other.ProcessingParameters is not SegmentationProcessingParameters otherSeg)
            {
                return false;
            }
            // Only the minimum-area threshold and the threshold are copied; other segmentation
            // parameters stay as they were.
            thisSeg.MinAreaThreshold = otherSeg.MinAreaThreshold;
            thisSeg.Threshold = otherSeg.Threshold;
        }

        return true;
    }

    /// <summary>
    /// 指定した別の <see cref="TaskData"/> と、前処理 (切り出し行程) に関する設定が
    /// 一致しているかを判定する。
    /// </summary>
    /// <param name="other">比較対象の <see cref="TaskData"/>。null の場合は false。</param>
    /// <returns>前処理 (切り出し行程) に関する設定が一致する場合は true、不一致の場合は false。</returns>
    public bool PreprocessingSettingsMatch(TaskData other)
    {
        if (other == null)
        {
            return false;
        }
        // Unlike TryApplyPreprocessingSettingsFrom, there is no category check, so two
        // non-machine-learning tasks of the same type are compared on these fields as well.
        if (this.TaskType != other.TaskType)
        {
            return false;
        }

        if (this.IsGrayscale != other.IsGrayscale)
        {
            return false;
        }
        if (this.ResizeSize != other.ResizeSize)
        {
            return false;
        }
        // Nullable comparisons treat two nulls as equal and null versus a value as different. For
        // example, null and 2.0 do not match, even though DefaultGammaValue is 2.0.
        if (this.GammaValue != other.GammaValue)
        {
            return false;
        }
        if (this.ApplyHistTileSize != other.ApplyHistTileSize)
        {
            return false;
        }
        if (this.UseDifference != other.UseDifference)
        {
            return false;
        }
        // The template path and the image list matter only when difference is on. The list must
        // match in order as well as in content.
        if (this.UseDifference)
        {
            if (this.DifferenceTemplateImageFilePath != other.DifferenceTemplateImageFilePath)
            {
                return false;
            }
            if (!this.ConstituteDifferenceImages.SequenceEqual(other.ConstituteDifferenceImages))
            {
                return false;
            }
        }

        // 閾値等
        if (this.TaskType == TaskType.Segmentation ||
            this.TaskType == TaskType.AnomalyDetection)
        {
            // The fields compared here are the ones TryApplyPreprocessingSettingsFrom copies, and
            // the same SegmentationProcessingParameters requirement applies to both tasks.
            if (this.ProcessingParameters is not SegmentationProcessingParameters thisSeg ||
                other.ProcessingParameters is not SegmentationProcessingParameters otherSeg)
            {
                return false;
            }
            if (thisSeg.MinAreaThreshold != otherSeg.MinAreaThreshold)
            {
                return false;
            }
            if (thisSeg.Threshold != otherSeg.Threshold)
            {
                return false;
            }
        }

        // Reached only when every compared setting is equal for the two tasks.
        return true;
    }
}
