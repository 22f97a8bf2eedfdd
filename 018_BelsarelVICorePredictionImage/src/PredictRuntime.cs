/*
 * Loads, initialises, runs, saves and releases an image inference pipeline built from a tree of
 * image processing tasks plus optional script tasks. Load extracts a password-protected zip into a
 * temporary folder and checks the bundled runtime licence, falling back to the licence manager and
 * an optional online reload. It then deserialises the JSON description and calls Initialize, which
 * initialises and warms up the task tree and then the script tasks, all before the folder is
 * deleted. Predict wraps the input image in a full-frame buffer and runs each top-level task, and
 * through ProcessTask its children, on thread-pool tasks, in parallel or one after another
 * depending on IsParallelPredictTasks. The collected outputs then go to the script tasks. The Save
 * overloads and OverWritePredictRuntime write the object back out, and Dispose walks the task
 * tree, disposing children before parents.
 */
using System.Collections.Concurrent;
using System.Drawing;
using System.Net.NetworkInformation;
using System.Runtime.Serialization;
using System.Text;

using Ionic.Zip;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Diagnosis;
using Belsarel.VI.Core.Licensing;
using Belsarel.VI.Core.Licensing.Legacy;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.Inspection;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;
using Belsarel.VI.Core.Serialization;

namespace Belsarel.VI.Core.Prediction.Image
{
    /// <summary>
    /// Represents a Runtime engine that executes a sequence of image processing tasks.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(ImageProcessingTask))]
    [KnownType(typeof(PredictTask))]
    [KnownType(typeof(RuleBaseTask))]
    [KnownType(typeof(ComparisonTask))]
    [KnownType(typeof(List<ImageProcessingTask>))]
    public class PredictRuntime : IPredictRuntime, IDisposable
    {
        #region Properties

        [IgnoreDataMember]
        public static Version MinimumVersion { get; } = new Version(1, 0, 0, 0);

        /// <summary>
        /// Gets or sets an collection of tasks.
        /// </summary>
        [DataMember(Name = "tasks")]
        private List<ImageProcessingTask> _Tasks;

        /// <summary>
        /// Read-only view over _Tasks; the setter stores its own list built with ToList, so later
        /// changes to the caller's collection do not reach the runtime, and null is kept as null,
        /// which Dispose uses to drop the tasks.
        /// </summary>
        [IgnoreDataMember]
        public IReadOnlyList<ImageProcessingTask> Tasks
        {
            get { return this._Tasks; }
            set
            {
                this._Tasks = value == null ? null : value.ToList();
            }
        }

        /// <summary>
        /// Optional step run after every image processing task, receiving all their outputs; null
        /// skips it in Initialize, Predict, GetTaskNames and GetTaskNameInspectorDictionary.
        /// </summary>
        [DataMember(Name = "scriptTask")]
        public ScriptTask ScriptTask { get; set; }

        /// <summary>
        /// Run after ScriptTask in list order during Predict; a null list disables this step
        /// everywhere.
        /// </summary>
        [DataMember(Name = "fixedScriptTasks")]
        public List<FixedScriptTask> FixedScriptTasks { get; set; }

        /// <summary>
        /// Gets or sets the predict runtime version.
        /// </summary>
        [DataMember(Name = "version")]
        public Version Version { get; set; }

        /// <summary>
        /// Gets or sets the Image Channel Num.
        /// </summary>
        [DataMember(Name = "imageChannelNum")]
        public int? ImageChannelNum { get; set; }

        /// <summary>
        /// Gets or sets true if the Predict Task in the same layer is executed in parallel.
        /// Otherwise, true ;false sequentially
        /// </summary>
        [DataMember(Name = "isParallelPredictTasks")]
        public bool IsParallelPredictTasks { get; set; }

        /// <summary>
        /// Mtrun file password.
        /// </summary>
        private static readonly string RuntimeFilePass = "<runtime-file-password>";

        /// <summary>
        /// The extension of a Predict Runtime file.
        /// </summary>
        public const string Extension = ".mtrun";

        /// <summary>
        /// Gets a Predict Runtime file name.
        /// </summary>
        public const string FileName = "PredictRuntime.json";

        /// <summary>
        /// Control mulple calling of Dispose
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Serialised with the runtime under the "colorDictionary" key; no member of this class
        /// reads or writes it.
        /// </summary>
        [DataMember(Name = "colorDictionary")]
        public Dictionary<string, SerializableColor> ColorDictionary { get; set; }

        #endregion

        /// <summary>
        /// device and pythonPath are handed to every task's Initialize and scriptParameterType to
        /// the script tasks; runtimeLicenseDirectory is where the licence manager looks for
        /// fallback licence files, and isValidReloadAPI allows the online reload. The temporary
        /// folder is removed in finally whether loading succeeds or fails, so everything the tasks
        /// need from it must be read during Initialize.
        /// </summary>
        public static IPredictRuntime Load(string filePath, string device = "", string runtimeLicenseDirectory = null, string pythonPath = null, Type scriptParameterType = null, bool isValidReloadAPI = true)
        {
            LogManager.Logger.Information($"{ValidateStrings.Predict.Image.PredictRuntime_Started_Loading_Model}{filePath}");

            PredictRuntime runtime = null;
            string tmpDir = "";
            try
            {
                // Extraction comes first because both the runtime licence file and the JSON
                // description are read from the extracted folder.
                tmpDir = ExtractTemporaryFolder(filePath);

                //Runtimeの有効期限内であれば処理を行う
                bool isCanUseSoft = true;
                // A missing licence file gives null and a date earlier than now counts as expired;
                // for example an expiration of yesterday sets isCanUseSoft to false, and both
                // cases route to the licence manager check below.
                DateTime? licenseExpirationDate = LicenseInfo.GetLicenseExpirationDate(LicenseInfo.GetRuntimeLicenseFilePath(tmpDir));
                if (!licenseExpirationDate.HasValue)
                {
                    //LicenseInfo.fileがない
                    isCanUseSoft = false;
                    LogManager.Logger.Information($"{ValidateStrings.Predict.Image.PredictRuntime_Load_RuntimeLicenseInfo_NotExist}");
                }
                else if (licenseExpirationDate < DateTime.Now)
                {
                    //期限切れ.
                    isCanUseSoft = false;
                    LogManager.Logger.Information($"{ValidateStrings.Predict.Image.PredictRuntime_RuntimeFileExpired}");
                }

                // Only a missing or expired bundled licence reaches the licence manager; a valid
                // bundled licence skips straight to deserialisation.
                if (!isCanUseSoft)
                {
                    // ライセンス情報または利用期限を確認する
                    LicenseManager.LoadFile(runtimeLicenseDirectory, ValidateStrings.Predict.Image.PredictRuntime_LicenseInfo_FileName, ValidateStrings.Predict.Image.PredictRuntime_RuntimeLicenseFileName, false);

                    //ライセンスの再取得
                    if (isValidReloadAPI && runtimeLicenseDirectory != null && NetworkInterface.GetIsNetworkAvailable())
                    {
                        // Reload is attempted only when reloading is allowed, a licence directory
                        // was given and a network interface is reported available; the async call
                        // runs inside Task.Run and is blocked on, so Load stays synchronous and
                        // the awaited continuation does not need the caller's synchronization
                        // context.
                        try
                        {
                            License fromLicense = License.CreateLocalRequest();
                            Task.Run(async () =>
                            {
                                await LicenseManager.Reload(fromLicense).ConfigureAwait(false);
                            }).GetAwaiter().GetResult();
                        }
                        catch (Exception runtimeLicenseReLoadException)
                        {
                            //ライセンスの再取得に失敗してもミューエンジンの起動自体は可能とするので分岐しない
                            LogManager.Logger.Error(ValidateStrings.Predict.Image.PredictRuntime_RuntimeLicense_RenewalFailed, runtimeLicenseReLoadException);
                        }
                    }

                    //再度ライセンス検証し結果に対する処理を行う
                    FileStatuses predictRuntimeLicenseFileStatus = LicenseManager.Validate();

                    // Only the time-lag and expired statuses abort loading with an exception; Ok
                    // and every other status fall through and loading continues.
                    switch (predictRuntimeLicenseFileStatus)
                    {
                        case FileStatuses.Ok:
                            //利用可能
                            LogManager.Logger.Information(ValidateStrings.Predict.Image.PredictRuntime_LicenseValidation_OK);
                            break;
                        case FileStatuses.EmbeddedInfoTimeLag:
                            //mueの強制起動不可
                            LogManager.Logger.Information(ValidateStrings.Predict.Image.PredictRuntime_LicenseValidation_EmbeddedInfoTimeLag);
                            throw new LicensefileTimecounterDeviationException();
                        case FileStatuses.ExpirationDateExceeded:
                            //mueの強制起動不可
                            LogManager.Logger.Information(ValidateStrings.Predict.Image.PredictRuntime_LicenseValidation_ExpirationDateExceeded);
                            throw new LicenseExpiredException();
                        default:
                            break;
                    }
                }

                // The JSON description sits at the root of the extracted folder, and this full
                // file path is also what Initialize receives as location.
                string runtimeFilePath = Path.Combine(tmpDir, FileName);
                runtime = JsonSerializer.Deserialize<PredictRuntime>(runtimeFilePath);
                if (runtime.Version < PredictRuntime.MinimumVersion)
                {
                    throw new NotSupportedException($"{ValidateStrings.Predict.Image.Runtime_VersionNotSupported} （Runtime Version: {runtime.Version?.ToString()}, Minimum Version: {PredictRuntime.MinimumVersion?.ToString()}）");
                }

                // Initialisation must run here, while the extracted folder still exists, because
                // the finally block below deletes it.
                runtime.Initialize(runtimeFilePath, device, pythonPath, scriptParameterType);

                return runtime;
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error(ValidateStrings.Predict.Image.PredictRuntime_Load_ExceptionOccurred, ex);

                // A runtime that deserialised but failed during Initialize is disposed so tasks
                // already set up release their resources; the original exception is then rethrown
                // unchanged.
                runtime?.Dispose();
                throw;
            }
            finally
            {
                // Cleanup only runs once extraction returned a folder that still exists;
                // RemoveFolder clears read-only flags before deleting.
                if (Directory.Exists(tmpDir))
                {
                    // A cleanup failure is logged and swallowed so it never replaces the returned
                    // runtime or the exception already propagating.
                    try
                    {
                        // recursive deletion in case files are underneath sub folders
                        RemoveFolder(tmpDir);
                    }
                    catch (Exception ex)
                    {
                        LogManager.Logger.Error(ValidateStrings.Predict.Image.PredictRuntime_TemporaryFile_DeleteFailed, ex);
                        // ignore exceptions during cleanup
                    }
                }
            }
        }

        /// <summary>
        /// Each top-level task is initialised together with its subtree first, then ScriptTask,
        /// then each FixedScriptTask in list order. Script tasks are created and warmed up only
        /// when IsCreatable reports true; otherwise they are initialised but not created. When
        /// called from Load, location is the path of the extracted JSON file.
        /// </summary>
        public void Initialize(string location, string device = "", string pythonPath = null, Type scriptParameterType = null)
        {
            // Child Tasks の初期化
            this.Tasks.ToList().ForEach(task =>
            {
                this.InitializeRecursive(task, location, device, pythonPath);
            });

            // Fixed Script Predict Script の初期化
            if (this.ScriptTask != null)
            {
                this.ScriptTask.Initialize(location, scriptParameterType);

                if (this.ScriptTask.IsCreatable())
                {
                    this.ScriptTask.Create();
                    this.ScriptTask.Warmup();
                }
            }

            if (this.FixedScriptTasks != null)
            {
                foreach (FixedScriptTask fixedScriptTask in this.FixedScriptTasks)
                {
                    fixedScriptTask.Initialize(location, scriptParameterType);

                    if (fixedScriptTask.IsCreatable())
                    {
                        fixedScriptTask.Create();
                        fixedScriptTask.Warmup();
                    }
                }
            }
        }
        /// <summary>
        /// Pre-order walk: a parent is initialised and warmed up before any of its children.
        /// Warm-up only happens when ImageChannelNum is set, using that channel count; with it
        /// null, tasks are initialised without a warm-up pass.
        /// </summary>
        private void InitializeRecursive(IImageProcessingTask task, string location, string device = "", string pythonPath = null)
        {
            LogManager.Logger.Information(ValidateStrings.Predict.Image.TaskInitialize + task.Name);

            task.Initialize(location, device, pythonPath);
            LogManager.Logger.Information($"\tTaskInitialized");
            if (this.ImageChannelNum != null)
            {
                LogManager.Logger.Information(ValidateStrings.Predict.Image.TaskWarmUp + task.Name);
                task.Warmup(this.ImageChannelNum.Value);
                LogManager.Logger.Information(ValidateStrings.Predict.Image.TaskWarmComplete + task.Name);
            }

            if (task.Children != null)
            {
                foreach (var child in task.Children)
                {
                    this.InitializeRecursive(child, location, device, pythonPath);
                }
            }
        }

        /// <summary>
        /// Saves a Predict Runtime by the specified path using the binary serializer.
        /// </summary>
        /// <param name="filePath">The path to export the built Predict Runtime.</param>
        public void Save(string filePath)
        {
            // Writes the whole object graph with the binary serializer; unlike the other overload
            // there is no zip, no encryption and no files are gathered from a folder.
            BinarySerializer.Serialize(this, filePath);
        }

        /// <inheritdoc/>
        public void Save(string location, string exportFilePath)
        {
            // Builds the runtime archive: entries are AES-256 encrypted with the class password,
            // names fall back to UTF-8 only when needed, and Zip64 is used only when the sizes
            // require it.
            using (var z = new ZipFile())
            {
                z.AlternateEncodingUsage = ZipOption.AsNecessary;
                z.AlternateEncoding = Encoding.UTF8;
                z.Password = RuntimeFilePass; 
                z.Encryption = EncryptionAlgorithm.WinZipAes256;
                z.UseZip64WhenSaving = Zip64Option.AsNecessary;

                string filePath = Path.Combine(location, FileName);
                // The JSON must be written into location before AddSelectedFiles runs, so the
                // current state of this object is among the files picked up.
                JsonSerializer.Serialize<PredictRuntime>(this, filePath);

                // Files matching the search pattern are collected from location and its subfolders
                // (recursion is on) and placed at the archive root, then written to
                // exportFilePath.
                z.AddSelectedFiles(ValidateStrings.Predict.Image.PredictRuntime_JsonFile_Search, location, "", true);
                z.Save(exportFilePath);
            }
        }

        /// <inheritdoc/>
        public IPredictOutput Predict(IImage image, Dictionary<string, List<ProcessingImageBuffer>> preprocessingImageDictionary = null, string filePath = null)
        {
            // The profiling span covers the whole prediction and is closed just before the output
            // is returned.
            string markName = Profiler.GenerateID(ProfilerKeys.Predict(), null, image?.Id);
            Profiler.Start(markName);

            if (image == null)
            {
                throw new ArgumentNullException(ValidateStrings.Predict.Image.InputImageIsNull);
            }
            // 処理時間の計測を開始する
            var startTime = DateTime.Now;

            // 処理に使用する画像バッファの初期化
            List<ProcessingImageBuffer> processingImageBuffers = null;
            // Collects the outputs of all top-level tasks and their descendants; worker threads
            // add to it only under locker, and the script tasks read it only after every worker
            // has finished.
            List<ITaskOutput> taskOutputs = new List<ITaskOutput>();
            try
            {
                // 処理に使用する画像リストの初期化
                processingImageBuffers = new List<ProcessingImageBuffer>()
                {
                    new ProcessingImageBuffer(image, false)
                    {
                        // The root buffer spans the whole image with no rotation, e.g. a 640×480
                        // image gives Rect (0, 0, 640, 480); every top-level task receives this
                        // one-element list as its input.
                        BoundingBox = new BoundingBox()
                        {
                            Angle = 0.0,
                            Rect = new Rectangle(0, 0, image.Width, image.Height)
                        }
                    }
                };

                //タスクの実行
                List<Task> tasks = new List<Task>();
                object locker = new object();

                // Every top-level task runs on the thread pool; when IsParallelPredictTasks is
                // false each run is waited on before the next one starts, so tasks execute
                // strictly in list order on the same code path.
                foreach (ImageProcessingTask task in this.Tasks)
                {
                    //Task同士の依存関係は排除している
                    if (IsParallelPredictTasks)
                    {
                        LogManager.Logger.Information(ValidateStrings.Predict.Image.ExecuteTasksInParallel);
                    }

                    Task run = Task.Run(() =>
                    {
                        List<ITaskOutput> results = new List<ITaskOutput>();
                        // Each worker fills its own list and merges it under the lock in one step,
                        // so the outputs of one task subtree stay contiguous in taskOutputs.
                        this.ProcessTask(task, image, processingImageBuffers, results, preprocessingImageDictionary);

                        lock (locker)
                        {
                            taskOutputs.AddRange(results);
                        }
                    });
                    if (!IsParallelPredictTasks)
                    {
                        run.Wait();
                    }
                    tasks.Add(run);
                }
                // In parallel mode WaitAll is what surfaces worker failures, wrapped in
                // AggregateException; in sequential mode the earlier Wait already threw the same
                // way.
                Task.WaitAll(tasks.ToArray());

                //Script Taskの実行
                if (this.ScriptTask?.IsExecutable() == true)
                {
                    // The script sees every task output plus the image and filePath; a non-null
                    // result is appended so the fixed script tasks that follow can read it.
                    var scriptOutput = this.ScriptTask.Process(taskOutputs, image, filePath);
                    if (scriptOutput != null)
                    {
                        taskOutputs.Add(scriptOutput);
                    }
                }

                //Fixed Script Taskの実行
                if (this.FixedScriptTasks != null)
                {
                    // The query is lazy, so each Process call happens during the foreach and its
                    // output is added before the next fixed script task runs; a later task
                    // therefore receives the outputs of earlier ones. Null entries and tasks that
                    // are not executable are skipped.
                    var outputs = this.FixedScriptTasks.Where(a => a?.IsExecutable() == true).Select(fixedScriptTask => fixedScriptTask.Process(taskOutputs, image, filePath)).Where(x => x != null);
                    foreach (var output in outputs)
                    {
                        taskOutputs.Add(output);
                    }
                }

                // StartTime was taken after the null check and EndTime is taken after all script
                // tasks, so the span includes every task and script step.
                PredictOutput output2 = new PredictOutput
                {
                    InputHeight = image.Height,
                    InputWidth = image.Width,
                    TaskOutputs = taskOutputs,
                    StartTime = startTime,
                    EndTime = DateTime.Now,
                };

                Profiler.End(markName);
                return output2;
            }
            catch (AggregateException ex)
            {
                // Worker failures arrive wrapped; every buffer collected in the preprocessing
                // dictionary is disposed, and the first inner exception is rethrown so callers see
                // the task's own exception type rather than the wrapper.
                LogManager.Logger.Error(ValidateStrings.Predict.Image.Predict_ExceptionOccurred, ex);
                if (preprocessingImageDictionary != null)
                {
                    foreach (ProcessingImageBuffer preprocessorBuffer in preprocessingImageDictionary.Values.SelectMany(a => a))
                    {
                        preprocessorBuffer?.Dispose();
                    }
                    preprocessingImageDictionary = null;
                }
                if (ex.InnerException != null)
                {
                    throw ex.InnerException;
                }
                else
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Any other failure gets the same disposal of preprocessing buffers and is
                // rethrown unchanged.
                LogManager.Logger.Error(ValidateStrings.Predict.Image.Predict_ExceptionOccurred, ex);
                if (preprocessingImageDictionary != null)
                {
                    foreach (ProcessingImageBuffer preprocessorBuffer in preprocessingImageDictionary.Values.SelectMany(a => a))
                    {
                        preprocessorBuffer?.Dispose();
                    }
                    preprocessingImageDictionary = null;
                }
                throw;
            }
            finally
            {
                // 処理の完了時や例外発生時に識別にしたImageBufferのDisposeを保証する
                // （ProcessingImageBuffer=nullの場合，Disposeがnullを参照しているが，C#の仕様上，エラーは発生せず無視される）

                // Preprocessing Image Disposeは後でLineをDisposeする仕組みが壊れないようにするため，ここではしない
                foreach (ProcessingImageBuffer buffer in processingImageBuffers)
                {
                    // Disposes the root buffer that wraps the input image; on success the
                    // preprocessing buffers are left for the caller, as the comment above
                    // explains.
                    buffer?.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes depth-first: files first, then subfolders recursively, then the now-empty folder
        /// itself, because DirectoryInfo.Delete without the recursive flag fails on a folder that
        /// is not empty. The read-only flag is cleared so FileInfo.Delete can remove extracted
        /// files marked read-only.
        /// </summary>
        private static void RemoveFolder(string path)
        {
            if (!Directory.Exists(path))
            {
                return;
            }
            //find all the files of the specified folder
            var folder = new DirectoryInfo(path);

            //removing the read-only attribute
            foreach (var file in folder.GetFiles())
            {
                file.IsReadOnly = false;
                file.Delete();
            }

            //recursively removing the other folders
            foreach (var subFolder in folder.GetDirectories())
            {
                RemoveFolder(subFolder.FullName);
            }

            //deleting the current parent folder
            folder.Delete();
        }
        /// <summary>
        /// Decrypts only the JSON entry into memory and deserialises it, with no extraction,
        /// licence check or Initialize, so the returned tasks are not set up for Predict. A missing
        /// entry throws KeyNotFoundException; any failure is logged and rethrown.
        /// </summary>
        public static PredictRuntime LoadPredictRuntime(string filePath)
        {
            LogManager.Logger.Information(ValidateStrings.Predict.Image.PredictRuntime_Load_PassedFilePath + filePath);

            try
            {
                using (var zipfile = new ZipFile(filePath))
                {
                    zipfile.AlternateEncodingUsage = ZipOption.AsNecessary;
                    zipfile.AlternateEncoding = Encoding.UTF8;
                    ZipEntry jsonFile = zipfile[PredictRuntime.FileName] ?? throw new KeyNotFoundException(ValidateStrings.Predict.Image.PredictRuntime_Load_FileNameNotExist);
                    using var ms = new MemoryStream();
                    jsonFile.ExtractWithPassword(ms, PredictRuntime.RuntimeFilePass);
                    return JsonSerializer.FromJsonString<PredictRuntime>(Encoding.UTF8.GetString(ms.ToArray()));
                }
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error(ValidateStrings.Predict.Image.PredictRuntime_Load_LoadPredictRuntimeFailed, ex);
                throw;
            }
        }

        /// <summary>
        /// Replaces only the JSON entry of an existing archive with this object's current JSON and
        /// keeps every other entry; the entry is encrypted with the same password and AES-256
        /// settings as Save.
        /// </summary>
        public void OverWritePredictRuntime(string filePath)
        {
            try
            {
                using (var zipfile = ZipFile.Read(filePath))
                {
                    zipfile.Password = PredictRuntime.RuntimeFilePass;
                    zipfile.AlternateEncodingUsage = ZipOption.AsNecessary;
                    zipfile.AlternateEncoding = Encoding.UTF8;
                    zipfile.Encryption = EncryptionAlgorithm.WinZipAes256;
                    zipfile.UseZip64WhenSaving = Zip64Option.AsNecessary;

                    using (var ms = new MemoryStream())
                    {
                        using (var writer = new StreamWriter(ms))
                        {
                            writer.Write(JsonSerializer.ToJsonString(this));
                            writer.Flush();
                            // Rewinding is needed because the writer leaves the position at the
                            // end; without it the entry would be written with no content.
                            ms.Seek(0, SeekOrigin.Begin);

                            // The zip library reads the stream when Save runs, so Save has to
                            // happen inside the usings, before the writer and the memory stream
                            // are disposed.
                            zipfile.UpdateEntry($"PredictRuntime.json", ms);
                            zipfile.Save();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error(ValidateStrings.Predict.Image.PredictRuntime_OverWritePredictRuntime_Save_Failed, ex);
                throw;
            }
        }

        /// <summary>
        /// Names come in pre-order for each non-null top-level task, e.g. A with children B and C
        /// followed by D gives A, B, C, D; then the ScriptTask name if UseScript is set and the
        /// names of fixed script tasks with UseFixedScript. Duplicate names are kept.
        /// </summary>
        public List<string> GetTaskNames()
        {
            var names = new List<string>();
            this.Tasks.ToList().ForEach(task =>
            {
                if (task is not null)
                {
                    this.GetTaskNamesByRecursive(task, ref names);
                }
            });

            if (this.ScriptTask?.UseScript == true)
            {
                names.Add(this.ScriptTask.Name);
            }

            if (this.FixedScriptTasks != null)
            {
                names.AddRange(this.FixedScriptTasks.Where(a => a.UseFixedScript).Select(a => a.Name));
            }

            return names;
        }
        /// <summary>
        /// Adds the task before its children; null children and their subtrees are skipped.
        /// </summary>
        private void GetTaskNamesByRecursive(IImageProcessingTask task, ref List<string> names)
        {
            names.Add(task.Name);
            if (task.Children != null)
            {
                foreach (var child in task.Children)
                {
                    if (child != null)
                    {
                        this.GetTaskNamesByRecursive(child, ref names);
                    }
                }
            }
        }

        /// <summary>
        /// Maps task names to inspectors for the whole tree and the enabled script tasks;
        /// Dictionary.Add throws ArgumentException on a repeated name, so inspectable task names
        /// must be unique across the tree and the script tasks.
        /// </summary>
        public Dictionary<string, ITaskInspector> GetTaskNameInspectorDictionary()
        {
            var dictionary = new Dictionary<string, ITaskInspector>();
            this.Tasks.ToList().ForEach(task =>
            {
                if (task is not null)
                {
                    this.CreateInspectorDictionaryByRecursive(task, ref dictionary);
                }
            });

            if (this.ScriptTask?.UseScript == true)
            {
                dictionary.Add(this.ScriptTask.Name, this.ScriptTask.Inspector);
            }

            if (this.FixedScriptTasks != null)
            {
                foreach (var enableFixedScriptTask in this.FixedScriptTasks.Where(a => a.UseFixedScript))
                {
                    dictionary.Add(enableFixedScriptTask.Name, enableFixedScriptTask.Inspector);
                }
            }

            return dictionary;
        }
        private void CreateInspectorDictionaryByRecursive(IImageProcessingTask task, ref Dictionary<string, ITaskInspector> dictionary)
        {
            switch (task)
            {
                case PredictTask predictTask:
                    dictionary.Add(task.Name, predictTask.Inspector);
                    break;
                case RuleBaseTask ruleBaseTask:
                    // Rule-based tasks whose data list is an image processing or image
                    // transformation list get no entry, but their children are still visited
                    // below.
                    if (!(ruleBaseTask.RuleBaseDataList is ImageProcessingDataList)
                        && !(ruleBaseTask.RuleBaseDataList is ImageTransformationDataList))
                    {
                        dictionary.Add(task.Name, ruleBaseTask.Inspector);
                    }
                    break;
                case ComparisonTask comparisonTask:
                    dictionary.Add(task.Name, comparisonTask.Inspector);
                    break;
                // Any other task type gets no entry, while its children are still traversed.
                default:
                    break;
            }

            if (task.Children != null)
            {
                foreach (var child in task.Children)
                {
                    if (child != null)
                    {
                        CreateInspectorDictionaryByRecursive(child, ref dictionary);
                    }
                }
            }
        }

        /// <summary>
        /// 推論に利用する<see cref="IImageProcessingTask"/>の実行部分を実装している。
        /// </summary>
        private void ProcessTask(ImageProcessingTask task, IImage image, IReadOnlyList<ProcessingImageBuffer> processingImageBuffers, List<ITaskOutput> results, Dictionary<string, List<ProcessingImageBuffer>> preprocessingImageDictionary)
        {
            // Runs one task, then runs its children on the sub-buffers it produced, recursing the
            // same way down the tree. The profiling mark covers only this task's own Process call
            // and is closed before its children start.
            string markName = Profiler.GenerateID(ProfilerKeys.TaskPredict(task.Name), null, image.Id);
            Profiler.Start(markName);

            LogManager.Logger.Information(ValidateStrings.Predict.Image.Task_Predict_Started + task.Name + ValidateStrings.Predict.Image.Task_ImageFrameID + image?.Id + ValidateStrings.Predict.Image.Task_Predict_Exclamation);

            IList<ProcessingImageBuffer> subBuffers = null;
            try
            {
                //画像処理
                if (preprocessingImageDictionary == null)
                {
                    // Without a dictionary the task receives null and collects no preprocessing
                    // buffers.
                    subBuffers = task.Process(image, processingImageBuffers, results, null);
                }
                else
                {
                    // Each task gets a fresh list that Process fills, stored under the task's
                    // name; the lock is needed because sibling tasks on other threads add to the
                    // same Dictionary, which is not thread-safe, and Add throws if two tasks share
                    // a name.
                    List<ProcessingImageBuffer> result = new List<ProcessingImageBuffer>();
                    subBuffers = task.Process(image, processingImageBuffers, results, result);

                    lock (preprocessingImageDictionary)
                    {
                        preprocessingImageDictionary.Add(task.Name, result);
                    }
                }
                LogManager.Logger.Information(ValidateStrings.Predict.Image.Task_Predict_Completed + task.Name + ValidateStrings.Predict.Image.Task_ImageFrameID + image?.Id + ValidateStrings.Predict.Image.Task_Predict_Exclamation);
                Profiler.End(markName);

                //子タスクの処理
                if (task.Children != null && subBuffers != null)
                {
                    //並列処理前に以下のログを1回だけ出力する
                    LogManager.Logger.Debug($"{ValidateStrings.Predict.Image.ChildlenTasks_ParallelProcessing_Started_Prefix}{task.Name}{ValidateStrings.Predict.Image.Task_ImageFrameID}{image?.Id}{ValidateStrings.Predict.Image.Task_Predict_Exclamation}");

                    // Children only run when the task has children and returned sub-buffers; a
                    // null result ends this branch.
                    List<Task> tasks = new List<Task>();
                    object locker = new object();

                    foreach (var child in task.Children)
                    {

                        Task run = Task.Run(() =>
                        {
                            List<ITaskOutput> childrenOutputs = new List<ITaskOutput>();
                            // Each child receives its own copy of the list holding the same buffer
                            // objects, so children share buffers but not the list; those buffers
                            // are disposed by this frame's finally only after all children have
                            // been waited on.
                            this.ProcessTask(child, image, subBuffers.ToList(), childrenOutputs, preprocessingImageDictionary);

                            //並行処理を行っているためロックを行う
                            //ロックの外でやると、並行処理されているから一部の処理結果が失われる可能性がある
                            lock (locker)
                            {
                                // Outputs with no parent name get this task's name, while
                                // grandchild outputs already carry their own parent's name; for
                                // A→B→C, C's output is tagged B in B's frame and keeps B in A's
                                // frame, and B's output is tagged A.
                                childrenOutputs.ForEach(a => a.ParentTaskName ??= task.Name);
                                results.AddRange(childrenOutputs);
                            }

                        });
                        // The same sequential or parallel switch as for top-level tasks applies to
                        // every level of children.
                        if (!this.IsParallelPredictTasks)
                        {
                            run.Wait();
                        }
                        tasks.Add(run);
                    }

                    Task.WaitAll(tasks.ToArray());

                    //並列処理後のログ
                    LogManager.Logger.Debug($"{ValidateStrings.Predict.Image.ChildlenTasks_ParallelProcessing_Completed_Prefix}{task.Name}{ValidateStrings.Predict.Image.Task_ImageFrameID}{image?.Id}{ValidateStrings.Predict.Image.Task_Predict_Exclamation}");
                }
            }
            finally
            {
                // 画像処理後のsubBufferからnextBufferへのCopy処理完了後に指定した子タスクのBufferを参照破棄する
                if (subBuffers != null)
                {
                    // Runs after all children finished or after a failure, which is why the
                    // children are awaited above before their shared input buffers are released.
                    foreach (ProcessingImageBuffer buffer in subBuffers)
                    { buffer.Dispose(); }
                }
            }
        }

        #region IDisposable Support

        /// <summary>
        /// Only the disposing path releases tasks: each top-level task's descendants are disposed
        /// bottom-up before the task itself. disposedValue makes later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (this.Tasks != null)
                    {

                        foreach (var task in Tasks)
                        {
                            // ここに、中のメンバーに Dispose を使用する必要があるかどうかにかかわらず、
                            // 子が存在しうる場合すべての子供にDisposeをコールするコードを記述すること。
                            DisposeAllTask(task.Children);
                            task.Dispose();
                        }

                        // Setting Tasks to null through the setter drops the released tasks from
                        // the runtime.
                        this.Tasks = null;
                    }
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// ※誰からも参照されなくなって，ガベージコレクションが実行されたらDisposeを呼び出すよう設定している．通常は，明示的に呼び出している．
        /// </summary>
        ~PredictRuntime()
        {
            // The finalizer passes false, so no task objects are touched from the finalizer
            // thread; only the flag is set.
            Dispose(false);
        }

        // このコードは、破棄可能なパターンを正しく実装できるように追加されました。
        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを上の Dispose(bool disposing) に記述します。
            Dispose(true);
            // After explicit disposal the finalizer is suppressed, so Dispose(false) will not run
            // later for this object.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Post-order: each task's whole subtree is disposed before the task itself; a null
        /// collection returns immediately, which ends the recursion at leaf tasks without children.
        /// </summary>
        internal static void DisposeAllTask(IEnumerable<IImageProcessingTask> imageProcessingList)
        {
            if (imageProcessingList == null)
            {
                return;
            }
            foreach (var child in imageProcessingList)
            {
                DisposeAllTask(child.Children);
                child.Dispose();
            }
        }
        #endregion

        /// <summary>
        /// Extracts into a randomly named folder under the system temp path and returns it; the
        /// caller owns and deletes it. Every entry path is resolved and checked first, e.g. an
        /// entry named "../x.json" resolves outside the folder and throws InvalidDataException.
        /// </summary>
        public static string ExtractTemporaryFolder(string filePath)
        {
            try
            {
                string tempDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                if (!Directory.Exists(tempDir))
                {
                    Directory.CreateDirectory(tempDir);
                }

                using (var zipfile = new ZipFile(filePath))
                {
                    zipfile.AlternateEncodingUsage = ZipOption.AsNecessary;
                    zipfile.AlternateEncoding = Encoding.UTF8;
                    zipfile.Password = PredictRuntime.RuntimeFilePass;

                    string baseDir = Path.GetFullPath(tempDir);
                    // The trailing separator makes the prefix check exact, so a sibling folder
                    // such as "abcd" next to "abc" does not pass StartsWith.
                    if (!baseDir.EndsWith(Path.DirectorySeparatorChar))
                    {
                        baseDir += Path.DirectorySeparatorChar;
                    }
                    foreach (ZipEntry entry in zipfile)
                    {
                        string targetPath = Path.GetFullPath(Path.Combine(baseDir, entry.FileName));
                        if (!targetPath.StartsWith(baseDir, StringComparison.Ordinal))
                        {
                            throw new InvalidDataException($"Invalid entry path: {entry.FileName}");
                        }
                    }

                    // Extraction happens only after every entry has passed the check, so nothing
                    // is written when any entry is rejected.
                    zipfile.ExtractAll(tempDir);
                }
                return tempDir;
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error(ValidateStrings.Predict.Image.PredictRuntime_Extract_Unzip_Folder_Failed, ex);
                throw;
            }
        }
    }
}
