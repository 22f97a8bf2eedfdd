/*
 * Keeps the persisted record of one training run: task name, status flags, training information
 * and image names are serialized as JSON to a ".th" file that is named after, and stored in, the
 * run's directory. Location itself is not serialized and is restored from the file path on Load.
 * Create makes the directory and writes the file at once, Save rewrites it, and Remove deletes the
 * whole directory. Path helpers choose model and weight file names from the task type, the anomaly
 * model type and the half-precision flag, and the training log CSV is parsed with a bounded retry
 * on load failures.
 */
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Serialization;

namespace Belsarel.VI.App.Common
{
    [DataContract, SuppressMessage("Style", "IDE0079:不要な抑制を削除します")]
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    [SuppressMessage("ReSharper", "UnusedType.Global")]
    public class TrainingHistory
    {
        [SuppressMessage("Style", "IDE0079:不要な抑制を削除します")]
        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        public static readonly string TrainingHistoryFileExtension = ".th";
        
        public const string TrainingLogFileName = "trainingLog.csv";
        public const string ModelFileName = "model.ts";
        public const string HalfModelFileName = "half_model.ts";
        private const string FitAnomalyWeightFileName = "weight.irm";
        private const string PatchCoreWeightFileName = "weight.pkl";
        
        public const string OnnxModelFileName = "model.onnx";
        public const string OpenVinoNetFileName = "model.xml";
        public const string OpenVinoNetWeightFileName = "model.bin";
        
        /// <summary>
        /// The path helpers all join onto Location, so they are only meaningful once Location has
        /// been set by Load or Create, or assigned directly.
        /// </summary>
        public string TrainingLogFilePath => Path.Combine(Location, TrainingLogFileName);
        public string ModelFilePath => Path.Combine(Location, ModelFileName);
        public string HalfModelFilePath => Path.Combine(Location, HalfModelFileName);
        
        /// <summary>
        /// Fastflow anomaly detection always resolves to the full-precision model whatever the
        /// half-precision flag says; every other task follows the flag, so IsHalfPrecision true
        /// gives "half_model.ts" and false gives "model.ts".
        /// </summary>
        public string GetSelectedModelFilePath(TaskData taskData)
        {
            if (taskData.TaskType == TaskType.AnomalyDetection &&
                taskData.AnomalyDetectionModelType == AnomalyDetectionModelType.Fastflow)
            {
                return ModelFilePath;    
            }
            
            if (!taskData.PredictionParameter.IsHalfPrecision)
            {
                return ModelFilePath;
            }
            
            return HalfModelFilePath;
        }
        public string GetWeightFilePath(TaskType taskType,
            AnomalyDetectionModelType anomalyDetectionModelType)
        {
            return Path.Combine(Location,
                GetWeightFileName(taskType, anomalyDetectionModelType));
        }

        /// <summary>
        /// Only the pair AnomalyDetection plus Fastflow yields "weight.irm"; every other
        /// combination, including Fastflow with a different task type, falls through to
        /// "weight.pkl".
        /// </summary>
        public static string GetWeightFileName(TaskType taskType,
            AnomalyDetectionModelType anomalyDetectionModelType)
        {
            if (taskType == TaskType.AnomalyDetection &&
                anomalyDetectionModelType == AnomalyDetectionModelType.Fastflow)
            {
                return FitAnomalyWeightFileName;
            }
            
            return PatchCoreWeightFileName;
        }


        /// <summary>
        /// True while a run is neither finished nor in Standby, so a finished run or one still
        /// waiting in Standby both yield false.
        /// </summary>
        public bool NotPossibleRuntime
        {
            get
            {
                return !IsTrainFinished && TrainingStatus != TrainingStatus.Standby;
            }
        }

        #region Properties

        [DataMember(Name = "taskName")]
        public string TaskName
        {
            get { return _taskName; }
            set { _taskName = value; }
        }

        [DataMember(Name = "isTrainFinished")]
        public bool IsTrainFinished
        {
            get { return _isTrainFinished; }
            set { _isTrainFinished = value; }
        }

        [DataMember(Name = "trainingStatus")]
        public TrainingStatus TrainingStatus
        {
            get { return _trainingStatus; }
            set { _trainingStatus = value; }
        }

        [DataMember(Name = "useRuntime")]
        public bool UseRuntime
        {
            get { return _useRuntime; }
            set { _useRuntime = value; }
        }

        [DataMember(Name = "trainingInformation")]
        public TrainingInformation TrainingInformation
        {
            get { return _trainingInformation; }
            set { _trainingInformation = value; }
        }

        [DataMember(Name = "trainingImageCount")]
        public int TrainingImageCount
        {
            get { return _trainingImageCount; }
            set { _trainingImageCount = value; }
        }

        /// <summary>
        /// Excluded from serialization because it is derived from where the history file lives,
        /// which lets a run directory be moved without stale paths inside the file.
        /// </summary>
        [IgnoreDataMember]
        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        [IgnoreDataMember]
        public TrainingDatasetStatus? Status => TrainingInformation?.TrainingDatasetStatus;

        /// <summary>
        /// 新たに追加された推論対象のファイルの名称一覧
        /// </summary>
        [DataMember(Name = "predictTargetImageFileNames")]
        public List<string> PredictTargetImageFileNames
        {
            get { return _predictTargetImageFileNames; }
            set { _predictTargetImageFileNames = value; }
        }
        
        #endregion

        #region FIELDS

        private string _taskName;

        private bool _isTrainFinished;

        private TrainingStatus _trainingStatus;

        private bool _useRuntime;

        private TrainingInformation _trainingInformation;

        private int _trainingImageCount;

        private string _location;

        private List<string> _predictTargetImageFileNames;
        #endregion

        /// <summary>
        /// A null task name throws at once, so every instance built here has a non-null TaskName.
        /// </summary>
        public TrainingHistory(string taskName)
        {
            TaskName = taskName ?? throw new System.ArgumentNullException("taskName");
        }

        /// <summary>
        /// ファイルから読み込み
        /// </summary>
        /// <param name="filePath">ファイルのパス</param>
        /// <returns>復元したオブジェクト</returns>
        public static TrainingHistory Load(string filePath)
        {
            if (filePath == null) throw new System.ArgumentNullException("filePath");
            // The constructor's null check does not guard this path, so TaskName is whatever the
            // file holds.
            var result = JsonSerializer.Deserialize<TrainingHistory>(filePath);
            result.Location = Path.GetDirectoryName(filePath);
            return result;
        }

        /// <summary>
        /// 履歴の作成
        /// </summary>
        /// <param name="location">格納先のパス</param>
        /// <param name="taskName">タスク名</param>
        /// <returns>作成した履歴</returns>
        public static TrainingHistory Create(string location, string taskName)
        {
            // The directory is created before Save, because Save writes into Location and would
            // otherwise have nowhere to put the file.
            if (!Directory.Exists(location)) Directory.CreateDirectory(location);

            var result = new TrainingHistory(taskName)
            {
                Location = location
            };
            result.Save();
            return result;
        }

        /// <summary>
        /// ファイルとして保存
        /// </summary>
        public void Save()
        {
            // The file is named after the last directory segment, so Location "runs/taskA" is
            // written as "runs/taskA/taskA.th".
            var directoryName = new DirectoryInfo(Location).Name;
            directoryName += TrainingHistoryFileExtension;

            AtomicJsonSerializer.Serialize(this, Path.Combine(Location, directoryName));
        }

        /// <summary>
        /// 別なファイルに保存
        /// </summary>
        /// <param name="filePath">別な保存場所</param>
        public void SaveTo(string filePath)
        {
            // Unlike Save, Location is left unchanged, so a later Save still writes to the run
            // directory and not to this path.
            AtomicJsonSerializer.Serialize(this, filePath);
        }

        /// <summary>
        /// 削除する
        /// </summary>
        public void Remove()
        {
            // Recursive delete removes the history file together with the models, weights and log
            // stored beside it.
            if (Directory.Exists(Location)) Directory.Delete(Location, true);
        }

        /// <summary>
        /// 学習ログを読み込む
        /// </summary>
        public IList<TrainingLogItem> GetTrainingLog()
        {
            var path = this.TrainingLogFilePath;
            return GetTrainingLog(path);
        }

        private static IList<TrainingLogItem> GetTrainingLog(string path)
        {
            var numRetries = 0;
            // The loop runs while numRetries is at most 10, giving up to 11 read attempts with a
            // 500 ms pause after each failure.
            var retryMax = 10;

            var results = new List<TrainingLogItem>();
            // A missing log file is not an error: an empty list is returned without any retry.
            if (!File.Exists(path)) return results;
            do
            {
                try
                {
                    // FileShare.ReadWrite lets the file be read while another process still has it
                    // open for writing.
                    using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var sr = new StreamReader(stream, new UTF8Encoding(false)))
                    {
                        var records = new List<IList<string>>();
                        while (sr.Peek() >= 0)
                        {
                            records.Add(sr.ReadLine().Split(',').ToList());
                        }

                        sr.Close();

                        // Results are rebuilt from scratch on each attempt so rows from an
                        // interrupted attempt are never duplicated.
                        results = new List<TrainingLogItem>();
                        if (records.Any())
                        {
                            // Starting at index 1 skips the header row.
                            for (var i = 1; i < records.Count; i++)
                            {
                                var line = records[i];
                                // A row needs at least three columns with an integer epoch and two
                                // losses; double.TryParse uses the current culture here, and rows
                                // that fail to parse are skipped rather than raising.
                                if (line.Count >= 3 && int.TryParse(line[0], out var epoch) &&
                                    double.TryParse(line[1], out var trainLoss) &&
                                    double.TryParse(line[2], out var valLoss))
                                {
                                    var dataCount = 0;
                                    var batch = 0;
                                    // Data count and batch are only validated when the row has
                                    // exactly five columns. For example, "3,0.5,0.6" and
                                    // "3,0.5,0.6,100" both add an item with count 0 and batch 0,
                                    // "3,0.5,0.6,100,8" adds count 100 and batch 8, and
                                    // "3,0.5,0.6,x,8" is dropped.
                                    if (line.Count != 5 ||
                                        (int.TryParse(line[3], out dataCount) &&
                                         int.TryParse(line[4], out batch)))
                                    {
                                        results.Add(new TrainingLogItem(epoch,
                                            trainLoss, valLoss, dataCount, batch));
                                    }
                                }
                            }
                        }

                        // Leaving after the first complete read means the retry count only grows
                        // when FileLoadException was caught; other exceptions are not caught and
                        // reach the caller.
                        break;
                    }
                }
                catch (FileLoadException e)
                {
                    LogManager.Logger.Error(
                        "can't load trainingLog.csv, file: {0} ex: {1}",
                        e,
                        false);
                    Thread.Sleep(500);
                }

                numRetries++;
            } while (numRetries <= retryMax);

            return results;
        }

        /// <summary>
        /// 学習進捗を取得する
        /// </summary>
        /// <returns></returns>
        public TrainingProgress GetTrainingProgress()
        {
            // The task type is read from TaskData, while the model type is read from
            // TrainedTaskData. When TrainedTaskData is null, the enum's default value is compared
            // instead, so progress is returned only when that default equals Fastflow.
            if (TrainingInformation?.TaskData?.TaskType == TaskType.AnomalyDetection &&
                (TrainingInformation?.TrainedTaskData?.AnomalyDetectionModelType ?? default) ==
                AnomalyDetectionModelType.Fastflow)
            {
                // Progress is read from the same CSV as GetTrainingLog, but through
                // TrainingProgress.Load rather than the retrying parser above.
                return TrainingProgress.Load(TrainingLogFilePath);
            }

            // Callers must handle null for every task other than Fastflow anomaly detection.
            return null;
        }
    }
    
}
