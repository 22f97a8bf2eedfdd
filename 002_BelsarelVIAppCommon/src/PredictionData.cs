/*
 * Holds timing data for one prediction run (PredictionData) and a persistable record of a run
 * (PredictionInformation). The record stores when, on which machine and by which user prediction
 * ran, plus the training information and images used. The record is created with its training
 * information and image list, which are required. It is saved with SaveJson and read back with
 * LoadJson. DatasetImages has no DataMember attribute, so it is outside the data contract that
 * names the JSON keys.
 */
using System;
using System.Collections.Generic;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// ProcessingTime is computed on each read as EndTime minus StartTime. With both at their
    /// default it is zero. For a start of 10:00:00 and an end of 10:00:02.5 it is 2.5 seconds. It
    /// is negative if only StartTime has been set.
    /// </summary>
    public class PredictionData : IPredictionData
    {
        /// <summary>
        /// 推論開始時刻
        /// </summary>
        private DateTime _StartTime = new DateTime();

        /// <summary>
        /// 推論終了時刻
        /// </summary>
        private DateTime _EndTime = new DateTime();

        /// <summary>
        /// 推論に要した時間
        /// </summary>
        public TimeSpan ProcessingTime => EndTime - StartTime;

        public DateTime StartTime { get => _StartTime; set => _StartTime = value; }
        public DateTime EndTime { get => _EndTime; set => _EndTime = value; }

        private TaskType _PredictionType;
        /// <summary>
        /// Only this class or a derived one can set the type; otherwise it keeps TaskType's default
        /// value.
        /// </summary>
        public TaskType PredictionType { get => _PredictionType; protected set => _PredictionType = value; }

        /// <summary>
        /// Null means no training start time has been given.
        /// </summary>
        private DateTime? _PredictionModelTrainingStartTime = null;
        public DateTime? PredictionModelTrainingStartTime { get => _PredictionModelTrainingStartTime; set => _PredictionModelTrainingStartTime = value; }
    }

    /// <summary>
    /// 推論結果情報
    /// 推論の一連の結果に関わる情報を保持する
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class PredictionInformation
    {
        /// <summary>
        /// 推論日時
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "processed_time")]
        public DateTime PredictedTime { get; set; }

        /// <summary>
        /// 推論を実行したマシンの名前
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "predicted_computer_name")]
        public string ComputerName { get; set; }

        /// <summary>
        /// 推論を実行したユーザーの名前
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "predicted_user_name")]
        public string UserName { get; set; }

        /// <summary>
        /// 推論に使用した学習済情報
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "predicted_information")]
        public TrainingInformation TrainingInformation { get; set; }

        /// <summary>
        /// 推論に使用したデバイスの名前
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "predicted_deviceName")]
        public string TrainingDeviceName { get; set; }

        /// <summary>
        /// 推論したデータ
        /// </summary>
        public IReadOnlyList<IDatasetImage> DatasetImages { get; private set; }

        /// <summary>
        /// 学習・検証・推論画像一覧が有効無効かどうか
        /// </summary>
        public bool HasDatasetImages
        {
            get {
                // False for both a missing list and an empty one, so callers need only this check.
                if (DatasetImages == null || DatasetImages.Count == 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Null-propagating because TrainingInformation has a public setter and can be set to null
        /// after construction.
        /// </summary>
        public TaskData TaskData => TrainingInformation?.TaskData;

        /// <summary>
        /// 学習・学習済みデータ・推論対象データ一式を指定して生成
        /// </summary>
        /// <param name="trainingInformation"></param>
        /// <param name="datasetImages"></param>
        public PredictionInformation(TrainingInformation trainingInformation, IReadOnlyList<IDatasetImage> datasetImages)
        {
            // Local time taken when the object is built, not when it is saved.
            PredictedTime = DateTime.Now;
            TrainingInformation = trainingInformation ?? throw new ArgumentNullException("ステータスデータが指定されていません。");
            ComputerName = System.Environment.MachineName;
            UserName = System.Environment.UserName;
            DatasetImages = datasetImages ?? throw new ArgumentNullException("推論に使用する画像データが指定されていません。");
        }

        /// <summary>
        /// この推論情報をファイルに保存する。
        /// </summary>
        public void SaveJson(string filePath)
        {
            // CreateDirectory does nothing if the folder already exists, so saving into an
            // existing folder is fine.
            var dirPath = System.IO.Path.GetDirectoryName(filePath);

            System.IO.Directory.CreateDirectory(dirPath);

            AtomicJsonSerializer.Serialize(this, filePath);
        }

        /// <summary>
        /// ファイルから推論情報を読み出す。
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns>推論情報。ファイルが存在しない場合はnull。</returns>
        public static PredictionInformation LoadJson(string filePath)
        {
            PredictionInformation information = null;
            // A missing file yields null instead of an exception, so callers must check the
            // result.
            if (System.IO.File.Exists(filePath))
            {
                information = Belsarel.VI.Core.Serialization.JsonSerializer.Deserialize<PredictionInformation>(filePath);
            }
            return information;
        }
    }
}
