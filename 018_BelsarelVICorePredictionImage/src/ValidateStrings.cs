/*
 * Holds the fixed file-search pattern, file names and English log and exception texts used while
 * loading the predict runtime, checking its licence and running tasks. Every value is a
 * compile-time constant, nested under Predict.Image, so callers refer to them as
 * ValidateStrings.Predict.Image plus the constant name.
 */
namespace Belsarel.VI.Core.Licensing
{
    /// <summary>
    /// 検査 Runtime の読み込み・予測で使う文字列
    /// </summary>
    public static class ValidateStrings
    {
        /// <summary>
        /// The nested classes only group names and hold nothing but constants.
        /// </summary>
        public static class Predict
        {
            public static class Image
            {
                #region ファイル名・選択条件

                /// <summary>
                /// Runtime ファイルに格納するファイルの選択条件（Runtime フォルダの全ファイル）
                /// </summary>
                public const string PredictRuntime_JsonFile_Search = "name = *";

                /// <summary>
                /// ライセンス情報ファイル名
                /// </summary>
                public const string PredictRuntime_LicenseInfo_FileName = "license.mllf";

                /// <summary>
                /// Runtime ライセンスファイル名
                /// </summary>
                public const string PredictRuntime_RuntimeLicenseFileName = "RuntimeLicense.mllf";

                #endregion

                #region メッセージ

                /// <summary>
                /// Texts ending in ": " are prefixes, and the caller appends a file path, task name
                /// or similar value after them.
                /// </summary>
                public const string PredictRuntime_Started_Loading_Model = "Loading the predict runtime: ";
                /// <summary>
                /// Texts without a trailing colon are complete sentences that can be logged or
                /// thrown as they are.
                /// </summary>
                public const string PredictRuntime_Load_RuntimeLicenseInfo_NotExist = "The runtime holds no valid licence information.";
                public const string PredictRuntime_RuntimeFileExpired = "The runtime file has expired.";
                public const string PredictRuntime_RuntimeLicense_RenewalFailed = "Failed to renew the runtime licence.";
                public const string PredictRuntime_LicenseValidation_OK = "The runtime licence is valid.";
                /// <summary>
                /// This reports a mismatch between the time recorded in the licence and the local
                /// clock, which is a separate case from plain expiry in the next constant.
                /// </summary>
                public const string PredictRuntime_LicenseValidation_EmbeddedInfoTimeLag = "The runtime licence's time information deviates from this machine's clock.";
                public const string PredictRuntime_LicenseValidation_ExpirationDateExceeded = "The runtime licence has expired.";
                public const string Runtime_VersionNotSupported = "This runtime version is not supported.";
                public const string PredictRuntime_Load_ExceptionOccurred = "An error occurred while loading the predict runtime.";
                public const string PredictRuntime_TemporaryFile_DeleteFailed = "Failed to delete the temporary runtime folder.";
                public const string PredictRuntime_Extract_Unzip_Folder_Failed = "Failed to extract the runtime file.";
                public const string PredictRuntime_Load_PassedFilePath = "Reading the predict runtime: ";
                /// <summary>
                /// The file name appears only inside this message; the name the loader actually
                /// looks for is not defined here.
                /// </summary>
                public const string PredictRuntime_Load_FileNameNotExist = "The runtime file holds no PredictRuntime.json.";
                public const string PredictRuntime_Load_LoadPredictRuntimeFailed = "Failed to read the predict runtime.";
                public const string PredictRuntime_OverWritePredictRuntime_Save_Failed = "Failed to overwrite the predict runtime.";
                /// <summary>
                /// Like the other prefixes, these three end in ": " and are followed by a task
                /// identifier.
                /// </summary>
                public const string TaskInitialize = "Initializing task: ";
                public const string TaskWarmUp = "Warming up task: ";
                public const string TaskWarmComplete = "Warm-up completed: ";
                public const string InputImageIsNull = "The input image is null.";
                public const string ExecuteTasksInParallel = "Executing tasks in parallel.";
                public const string Predict_ExceptionOccurred = "An error occurred during prediction.";
                public const string Task_Predict_Started = "Task prediction started: ";
                public const string Task_Predict_Completed = "Task prediction completed: ";
                /// <summary>
                /// These two open and close a parenthesis, so Task_Predict_Started + "Crop" +
                /// Task_ImageFrameID + "7" + Task_Predict_Exclamation reads "Task prediction
                /// started: Crop (image ID: 7)".
                /// </summary>
                public const string Task_ImageFrameID = " (image ID: ";
                public const string Task_Predict_Exclamation = ")";
                /// <summary>
                /// These two are prefixes with the same layout and take the name of the parent
                /// task.
                /// </summary>
                public const string ChildlenTasks_ParallelProcessing_Started_Prefix = "Child tasks started: ";
                public const string ChildlenTasks_ParallelProcessing_Completed_Prefix = "Child tasks completed: ";

                #endregion
            }
        }
    }
}
