/*
 * Base for predictors that hand images to a Python service process and get back one byte array per
 * image sent. Load disposes any earlier service, creates a PythonService from the stored paths and
 * starts it with the string from PrepareInitializeParameters. Predict needs that service, so it
 * must run after Load. Predict cuts the input into batches of BatchSize, lets PrepareImages
 * substitute derived images, sends them through Service.Process and passes the bytes to
 * ParseOutputs. After deserialization, the paths are rebuilt relative to the directory of the
 * executing assembly.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Engine.Python;
using Belsarel.VI.Core.Runtime;
using Belsarel.VI.Core.Logging;


namespace Belsarel.VI.Core.Engine
{
    [DataContract]
    public abstract class PythonImagePredictor : ImagePredictor
    {
        /// <summary>
        /// Subdirectory under PythonPath that OnDeserialized places before the plugins directory.
        /// </summary>
        protected const string RuntimePythonPath = "PyEnv\\";

        protected const string DefaultPluginsDirPath = "belsarel\\service\\plugins\\";

        [DataMember(Name = "pythonPath")]
        public string PythonPath { get; set; }

        [DataMember(Name = "servicePluginScriptPath")]
        public string ServicePluginScriptPath { get; private set; }

        [DataMember(Name = "serviceScriptPath")]
        public string ServiceScriptPath { get; private set; }

        [DataMember(Name = "workDirectoryPath")]
        public string WorkDirectoryPath { get; private set; }

        /// <summary>
        /// Passed to PythonService as is, null included, together with MaxMMFileSize.
        /// </summary>
        [DataMember(Name = "processTimeout")]
        public int? ProcessTimeout { get; private set; }

        [DataMember(Name = "maxMMFileSize")]
        public int? MaxMMFileSize { get; private set; }

        /// <summary>
        /// Null until Load. Each Load disposes and replaces it, and Dispose releases it.
        /// </summary>
        protected PythonService Service { get; set; }

        private bool _disposed;

        /// <summary>
        /// pythonPath and servicePluginScriptPath are required; the other arguments may be null.
        /// </summary>
        public PythonImagePredictor(
            ImagePredictorType type,
            string pythonPath,
            string servicePluginScriptPath,
            string serviceScriptPath = null,
            string workDirectoryPath = null,
            int? timeout = null,
            int? maxMMFileSize = null)
            : base(type)
        {
            PythonPath = pythonPath ?? throw new ArgumentNullException(nameof(pythonPath));
            ServicePluginScriptPath = servicePluginScriptPath ?? throw new ArgumentNullException(nameof(servicePluginScriptPath));
            ServiceScriptPath = serviceScriptPath;
            WorkDirectoryPath = workDirectoryPath;
            ProcessTimeout = timeout;
            MaxMMFileSize = maxMMFileSize;
        }

        /// <summary>
        /// When pythonPath is given, the service script and plugin script are relocated under it,
        /// keeping only the plugin's file name; otherwise the stored paths are used.
        /// runtimeLocation and device only reach PrepareInitializeParameters.
        /// </summary>
        public override void Load(string runtimeLocation, string device = "", string pythonPath = null)
        {
            Service?.Dispose();

            // If python path was provided
            if (!string.IsNullOrEmpty(pythonPath))
            {
                LogManager.Logger.Information("[Load] Python path was provided, using the path instead of runtime location", null, false);

                PythonPath = pythonPath;
                LogManager.Logger.Information("[Load] Python Path: " + PythonPath, null, false);

                ServiceScriptPath = Path.Combine(PythonPath, PythonService.DefaultServiceScriptPath);
                LogManager.Logger.Information("[Load] Service Script Path: " + ServiceScriptPath, null, false);

                ServicePluginScriptPath = Path.Combine(PythonPath, "belsarel\\service\\plugins\\", Path.GetFileName(ServicePluginScriptPath));
                LogManager.Logger.Information("[Load] Service Plugin Script Path: " + ServicePluginScriptPath, null, false);
            }

            Service = new PythonService(
                PythonPath,
                ServicePluginScriptPath, 
                ServiceScriptPath, 
                WorkDirectoryPath, 
                ProcessTimeout, 
                MaxMMFileSize
            );

            Service.Startup(PrepareInitializeParameters(runtimeLocation, device));
        }

        /// <summary>
        /// A batch is sent when it holds BatchSize images or the last image is reached, so 5 images
        /// with BatchSize 2 go as 2, 2 and 1. A BatchSize of zero or less sends every image alone.
        /// An empty list returns an empty result without touching the service, and outputs are
        /// appended in input order.
        /// </summary>
        public override IList<IImagePredictorOutput> Predict(IReadOnlyList<IImage> images)
        {
            if (images is null)
                throw new ArgumentNullException(nameof(images));

            var outputList = new List<IImagePredictorOutput>();

            var currentList = new List<IImage>();

            for (var i = 0; i < images.Count; i++)
            {
                currentList.Add(images[i]);

                if (currentList.Count >= BatchSize ||
                    i == images.Count - 1)
                {
                    List<IImage> preparedImages = null;

                    try
                    {
                        preparedImages = PrepareImages(currentList);

                        // When PrepareImages returns null, the originals go to the service and
                        // ParseOutputs receives null as preparedImages.
                        var outputs = Service.Process(preparedImages ?? currentList);

                        if (outputs is null)
                        {
                            throw new ApplicationException("Predictor is outputted null.");
                        }

                        outputList.AddRange(ParseOutputs(outputs, currentList, preparedImages));

                        currentList.Clear();
                    }
                    finally
                    {
                        // Only the prepared images are disposed here, even when processing throws.
                        // The originals belong to the caller and may be referenced by the outputs.
                        if (preparedImages != null)
                        {
                            foreach (var v in preparedImages)
                            {
                                v.Dispose();
                            }
                        }
                    }
                }
            }
            return outputList;
        }

        protected abstract List<IImagePredictorOutput> ParseOutputs(
            IReadOnlyList<byte[]> processOutputs, 
            IReadOnlyList<IImage> originalImages,
            IReadOnlyList<IImage> preparedImages);

        /// <summary>
        /// By default an empty string is sent at startup; subclasses return their settings instead.
        /// </summary>
        protected virtual string PrepareInitializeParameters(string runtimeLocation, string device = "")
        {
            return "";
        }

        /// <summary>
        /// Returning null sends the batch as is. A non-null list becomes Predict's to dispose.
        /// </summary>
        protected virtual List<IImage> PrepareImages(IReadOnlyList<IImage> images)
        {
            return null;
        }

        /// <summary>
        /// The VRAM query starts on the thread pool as soon as this is called. The returned
        /// function blocks on task.Result, so a failed query surfaces, wrapped in an
        /// AggregateException, only when the function is invoked. Device is read at that time too.
        /// </summary>
        public override Func<(string, double)> ProfileGpuMemoryUsage()
        {
            var task = Task.Run(()=>{ 
                    return Service.GetVramUsage().TotalBytes;
                }
            );

            return () => {
                return (Device, task.Result);
            };
        }

        /// <summary>
        /// Runs after data-contract deserialization and replaces the serialized paths so the
        /// predictor runs from the Python runtime next to this assembly. Only the file name of the
        /// stored plugin script is kept.
        /// </summary>
        [OnDeserialized]
        [SuppressMessage("Style", "IDE0060:未使用のパラメーターを削除します", Justification = "<保留中>")]
        protected void OnDeserialized(StreamingContext streamingContext)
        {
            LogManager.Logger.Information("Overwrite path for predictor execution", null, false);

            
            // Get directory path where this DLL is placed
            var dllPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            PythonPath = Path.Combine(dllPath, PythonRuntimeManager.RuntimeRootDirName);
            LogManager.Logger.Information("[Load] Python Path Overwritten: " + PythonPath, null, false);

            ServiceScriptPath = Path.Combine(PythonPath, PythonRuntimeManager.ServicePyFileName);
            LogManager.Logger.Information("[Load] Service Script Path Overwritten: " + ServiceScriptPath, null, false);

            ServicePluginScriptPath = Path.Combine(PythonPath, RuntimePythonPath, DefaultPluginsDirPath, Path.GetFileName(ServicePluginScriptPath));
            LogManager.Logger.Information("[Load] Service Plugin Script Path Overwritten: " + ServicePluginScriptPath, null, false);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls no-ops, and only the service is released.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    Service?.Dispose();
                    Service = null;
                }

                _disposed = true;
            }
        }
    }
}
