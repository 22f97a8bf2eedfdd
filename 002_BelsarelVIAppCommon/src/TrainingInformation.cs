using Belsarel.VI.Core.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// Record of one training run: the dataset counts and status, the task settings as they were at
    /// start, and who ran it where, serialized as a data contract.
    /// </summary>
    [DataContract]
    [Serializable]
    public class TrainingInformation
    {
        private IDictionary<string, int> _TrainingDataInformations;
        private int _TrainingDataCount;

        /// <summary>
        /// Training task name
        /// </summary>
        [DataMember(Name = "trainingName")]
        public string TrainingName { get; set; }

        /// <summary>
        /// Training start time
        /// </summary>
        [DataMember(Name = "trainingStartTime")]
        public DateTime StartTime { get; set; }

        /// <summary>
        /// Training end time
        /// </summary>
        [DataMember(Name = "trainingEndTime")]
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// Training duration (string)
        /// </summary>
        [IgnoreDataMember]
        public string TrainingTimeString
        {
            get
            {
                // A run still in progress has no end time, so no duration string is produced.
                if (EndTime is null)
                {
                    return null;
                }
                // Duration is split into whole hours, minutes and seconds, so a run of 1 day 2 h 5
                // min 9 s shows as "26:5:9"; minutes and seconds are not zero-padded.
                TimeSpan trainingDuration = (TimeSpan)(EndTime - StartTime);
                return string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0}:{1}:{2}", (int)trainingDuration.TotalHours, trainingDuration.Minutes, trainingDuration.Seconds);
            }
        }

        /// <summary>
        /// Computer name of execution
        /// </summary>
        [DataMember(Name = "trainingComputerName")]
        public string ComputerName { get; set; }

        /// <summary>
        /// User name at the time of execution
        /// </summary>
        [DataMember(Name = "trainingUserName")]
        public string UserName { get; set; }

        /// <summary>
        /// TaskData used for learning
        /// </summary>
        [DataMember(Name = "taskData")]
        public TaskData TaskData { get; set; }

        /// <summary>
        /// TaskData of trained information
        /// </summary>
        [DataMember(Name = "trainedTaskData")]
        public TaskData TrainedTaskData { get; set; }

        /// <summary>
        /// Number of training data
        /// </summary>
        [DataMember(Name = "trainingDataInformations")]
        public IDictionary<string, int> TrainingDataInformations
        {
            get => _TrainingDataInformations;
            set
            {
                _TrainingDataInformations = value;

                // Starts as Error so that a null dictionary leaves the status at Error; every
                // non-null path below overwrites it.
                TrainingDatasetStatus = TrainingDatasetStatus.Error;
                if (_TrainingDataInformations is not null)
                {
                    // An empty dictionary also sums to zero, so it reports NoData rather than
                    // Error.
                    if (_TrainingDataInformations.Select(x => x.Value).Sum() == 0)
                    {
                        TrainingDatasetStatus = TrainingDatasetStatus.NoData;
                        return;
                    }

                    TrainingDatasetStatus = TrainingDatasetStatus.Trainable;
                    // TaskData must already be set before this setter runs, otherwise this
                    // dereference throws; the constructor assigns TaskData first for that reason.
                    switch (TaskData.TaskType)
                    {
                        case TaskType.Detection:
                            break;

                        case TaskType.Classification:
                            // Counts only keys with at least one sample; keys with a zero count do
                            // not count as present classes.
                            int dataTypeCountNum = 0;
                            foreach (KeyValuePair<string, int> dataType in _TrainingDataInformations)
                            {
                                if (dataType.Value > 0)
                                {
                                    dataTypeCountNum++;
                                }
                            }
                            // Every class in the task must have data; a dictionary with more or
                            // fewer populated keys than ClassList fails the check.
                            if (dataTypeCountNum != TaskData.ClassList.Count())
                            {
                                TrainingDatasetStatus = TrainingDatasetStatus.ClassificationNotAllClass;
                            }
                            break;

                        case TaskType.Segmentation:
                            // Looks up the key "1" and requires at least two samples under it; a
                            // dictionary without that key throws KeyNotFoundException here.
                            if (_TrainingDataInformations[1.ToString(System.Globalization.CultureInfo.CurrentCulture)] < 2)
                            {
                                TrainingDatasetStatus = TrainingDatasetStatus.SegmentationNoDetectDataError;
                            }
                            break;

                        case TaskType.AnomalyDetection:
                            // Looks up the key "0" and requires at least two samples under it; a
                            // missing key throws KeyNotFoundException.
                            if (_TrainingDataInformations[0.ToString(System.Globalization.CultureInfo.CurrentCulture)] < 2)
                            {
                                TrainingDatasetStatus = TrainingDatasetStatus.AnomalyDetectionNotEnoughError;
                            }
                            break;
                    }

                }
            }
        }

        /// <summary>
        /// Number of training image data
        /// </summary>
        [DataMember(Name = "trainingImageDataCount")]
        public int TrainingImageDataCount
        {
            get => _TrainingDataCount;
            set => _TrainingDataCount = value;
        }

        /// <summary>
        /// Training dataset error status
        /// </summary>
        public TrainingDatasetStatus TrainingDatasetStatus { get; private set; }

        /// <summary>
        /// Additional training avaliability
        /// </summary>
        public bool CanAdditionalTrain
        {
            get
            {
                // Additional training needs the same colour mode and class count as the settings
                // the model was trained with; TaskData and TrainedTaskData must both be non-null
                // here.
                if (TaskData.IsGrayscale != this.TrainedTaskData.IsGrayscale)
                {
                    return false;
                }

                if (TaskData.ClassList.Count != this.TrainedTaskData.ClassList.Count)
                {
                    return false;
                }

                if (TaskData.TaskType == TaskType.Segmentation)
                {
                    // For segmentation the model size must also match the trained settings.
                    if (this.TaskData.TrainingParameters.SegmentationModelSize != this.TrainedTaskData.TrainingParameters.SegmentationModelSize)
                    {
                        return false;
                    }
                }

                if (TaskData.TaskType == TaskType.AnomalyDetection)
                {
                    // For anomaly detection the model type must also match the trained settings.
                    if (this.TaskData.AnomalyDetectionModelType != TrainedTaskData.AnomalyDetectionModelType)
                    {
                        return false;
                    }

                }

                return true;
            }
        }

        /// <summary>
        /// List of training file names
        /// </summary>
        public IList<string> TrainingImageNames
        {
            get => _TrainingImageNames;
            private set => _TrainingImageNames = value;
        }

        /// <summary>
        /// Maximum image width
        /// </summary>
        [DataMember(Name = "maxImageWidth")]
        public int MaxImageWidth { get; private set; }

        /// <summary>
        /// Maximum image height
        /// </summary>
        [DataMember(Name = "maxImageHeight")]
        public int MaxImageHeight { get; private set; }

        /// <summary>
        /// Number of image channels actually used for learning
        /// </summary>
        [IgnoreDataMember]
        public int TrainingImageChannel
        {
            get
            {
                var trainedTaskData = TrainedTaskData;
                if (trainedTaskData is null)
                {
                    // Falls back to the current settings when no trained snapshot exists, and to 0
                    // when neither exists.
                    return TaskData?.TrainingParameters.ImageChannel ?? 0;
                }
                return trainedTaskData.TrainingParameters.ImageChannel;
            }
        }

        /// <summary>
        /// Whether the divided image was actually used for learning
        /// </summary>
        [IgnoreDataMember]
        public bool IsTrainingImageSplit
        {
            get
            {
                var trainedTaskData = TrainedTaskData;
                if (trainedTaskData is null)
                {
                    // Same fallback as TrainingImageChannel: current settings first, false when
                    // there is no task data.
                    return TaskData?.TrainingParameters.IsImageSplit ?? false;
                }
                return trainedTaskData.TrainingParameters.IsImageSplit;
            }
        }

        /// <summary>
        /// Learning comment
        /// </summary>
        [DataMember(Name = "comment")]
        public string Comment { get; set; }

        /// <summary>
        /// False when there is no trained snapshot, because the null-conditional comparison yields
        /// null.
        /// </summary>
        [IgnoreDataMember]
        public bool IsAnomalyDetectionModelPadim
        {
            get => TrainedTaskData?.AnomalyDetectionModelType == AnomalyDetectionModelType.Padim;
        }

        [IgnoreDataMember]
        public bool IsAnomalyDetectionModelGlass
        {
            get => TrainedTaskData?.AnomalyDetectionModelType == AnomalyDetectionModelType.Glass;
        }

        /// <summary>
        /// The backing field carries the data member, so the list is serialized through the field
        /// even though the property setter is private.
        /// </summary>
        [DataMember(Name = "trainingImageNames")]
        private IList<string> _TrainingImageNames;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="taskData">TaskData used for learning</param>
        /// <param name="trainingDataInformations">Number of training data</param>
        /// <param name="trainingImageNames">List of learning images</param>
        /// <param name="maxImageWidth">Image Max Width</param>
        /// <param name="maxImageHeight">Image Max Height</param>
        /// <param name="trainingDatasetStatus">Dataset status</param>
        public TrainingInformation(TaskData taskData, IDictionary<string, int> trainingDataInformations, IEnumerable<string> trainingImageNames, int maxImageWidth, int maxImageHeight, TrainingDatasetStatus? trainingDatasetStatus = null)
        {
            // The start time is taken when the record is built, in local time.
            StartTime = DateTime.Now;

            TaskData = taskData;
            // trainingImageNames must be non-null; ToList throws on null, so the null check on the
            // next line never applies.
            TrainingImageNames = trainingImageNames.ToList();
            MaxImageWidth = maxImageWidth;
            MaxImageHeight = maxImageHeight;
            TrainingImageDataCount = TrainingImageNames?.Count ?? 0;
            // Must come after TaskData is assigned, because this setter reads TaskData.TaskType to
            // derive the status.
            TrainingDataInformations = trainingDataInformations;
            // A status given by the caller replaces the one the setter just derived.
            if (trainingDatasetStatus.HasValue)
            {
                TrainingDatasetStatus = trainingDatasetStatus.Value;
            }

            // Information of the training executed
            ComputerName = Environment.MachineName;
            UserName = Environment.UserName;

            // Keep the information used for learning
            {
                // When executing the "TaskList.Update ()" method, since the "TaskList" instance can be overwritten, create a new instance from json to avoid reflecting later.
                var taskDataJson = JsonSerializer.ToJsonString(TaskData); // タスクデータを json 文字列に変換
                // The JSON round trip gives a separate deep copy, so later edits to TaskData do
                // not change the trained snapshot.
                TrainedTaskData = JsonSerializer.FromJsonString<TaskData>(taskDataJson); // json 文字列からタスクデータのインスタンスを作成
            }
        }

        /// <summary>
        /// Records saved without a trained snapshot get a copy of their current TaskData after
        /// load, so the members above that read TrainedTaskData keep working.
        /// </summary>
        [OnDeserialized]
        private void InitAfterDeserialize(StreamingContext context)
        {
            // Compatibility with past versions (duplicated by TaskData duplication) When there is no information used for learning in the information used for learning, duplicate the current one
            if (TrainedTaskData is null)
            {
                var taskDataJson = JsonSerializer.ToJsonString(TaskData);
                TrainedTaskData = JsonSerializer.FromJsonString<TaskData>(taskDataJson);
            }
        }

        /// <summary>
        /// Task data settings match
        /// </summary>
        /// <returns></returns>
        public bool CheckTaskDataSettingsMatch()
        {
            // Compares the preprocessing settings of the current task with those used for
            // training.
            return TaskData.PreprocessingSettingsMatch(TrainedTaskData);
        }

        /// <summary>
        /// Revert
        /// </summary>
        public bool RevertToTrainedTaskData()
        {
            // Copies preprocessing settings back from the trained snapshot; the return value
            // reports whether that succeeded.
            return TaskData.TryApplyPreprocessingSettingsFrom(TrainedTaskData);
        }
    }
}
