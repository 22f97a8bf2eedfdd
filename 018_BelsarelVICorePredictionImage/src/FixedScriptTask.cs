/*
 * Loads a C# script file with Roslyn scripting and runs it over the collected task outputs to
 * produce an inspection result. FixedScriptInformation supplies a name, a script path and string
 * parameters from a JSON file, and those parameters are handed to the script with the outputs and
 * the image. The expected order is: construct, call Initialize, check IsCreatable, call Create,
 * then Warmup or Process. Initialize resolves relative paths and sets the inspector's parameter
 * type, which Create and Warmup need. Compiled scripts are cached in a static dictionary shared by
 * every instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.Inspection;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Serialization;

using Microsoft.CodeAnalysis.CSharp.Scripting;
using Microsoft.CodeAnalysis.Scripting;

namespace Belsarel.VI.Core.Prediction.Image
{
    /// <summary>
    /// Fixed Script Information
    /// 不特定のTaskOutputに対しTaskInspectionOutputを生成するための固定スクリプトのメタ情報.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FixedScriptInformation
    {
        /// <summary>
        /// Fixed Taskの名称.
        /// </summary>
        [DataMember(Name = "name")]
        public string Name { get; set; }

        /// <summary>
        /// 不特定のTaskOutputに対しTaskInspectionOutputを生成するための固定スクリプトのファイルパス.
        /// </summary>
        [DataMember(Name = "scriptFile")]
        public string ScriptFile { get; set; }

        /// <summary>
        /// 固定スクリプトのパラメータ.
        /// </summary>
        [DataMember(Name = "parameters")]
        public Dictionary<string, string> Parameters { get; set; }

        /// <summary>
        /// インスタンスを初期化する.
        /// </summary>
        public FixedScriptInformation()
        {
            // A default-constructed instance starts with an empty parameter map rather than null.
            Parameters = new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// Fixed Script Task.
    /// 不特定のTaskOutputに対しTaskInspectionOutputを生成するためのタスク.
    /// </summary>
    [Serializable]
    [DataContract]
    public class FixedScriptTask
    {
        #region 静的プロパティー

        /// <summary>
        /// Shared by every instance in the process and keyed by the value FileHash.Create gives for
        /// the script path. No code here removes entries.
        /// </summary>
        [IgnoreDataMember]
        private static Dictionary<string, Script> ScriptDictionary = new Dictionary<string, Script>();

        #endregion

        #region プロパティ

        /// <summary>
        /// Set only by Create; IsExecutable treats a null value as not ready.
        /// </summary>
        [IgnoreDataMember]
        private Script Script;

        /// <summary>
        /// Fixed Taskの名称
        /// </summary>
        [DataMember(Name = "name")]
        public string Name { get; set; }

        /// <summary>
        /// 不特定のTaskOutputに対しTaskInspectionOutputを生成するタスクを実行するか
        /// </summary>
        [DataMember(Name = "useFixedScript")]
        public bool UseFixedScript { get; set; }

        /// <summary>
        /// 不特定のTaskOutputに対しTaskInspectionOutputを生成するタスクのファイルパス
        /// </summary>
        [DataMember(Name = "fixedScriptPath")]
        public string FixedScriptPath { get; set; }
        /// <summary>
        /// Task Script Inspector
        /// </summary>
        [DataMember(Name = "inspector")]
        public ScriptTaskInspector Inspector { get; private set; }

        /// <summary>
        /// 不特定のTaskOutputに対しTaskInspectionOutputを生成するタスクのメタ情報のファイルパス
        /// </summary>
        [DataMember(Name = "fixedScriptInformationPath")]
        public string FixedScriptInformationPath { get; set; }

        /// <summary>
        /// Backing field for the lazily loaded information; the constructor and Initialize also
        /// assign it directly.
        /// </summary>
        private FixedScriptInformation _FixedScriptInformation;

        /// <summary>
        /// DLによる固定Taskパラメータからの固定値パラメータ
        /// </summary>
        [IgnoreDataMember]
        public FixedScriptInformation FixedScriptInformation
        {
            get
            {
                // Loads only once and only when the file exists. File.Exists returns false for a
                // null path, so without a file this stays null.
                if (_FixedScriptInformation == null
                    && File.Exists(FixedScriptInformationPath))
                {
                    _FixedScriptInformation = JsonSerializer.Deserialize<FixedScriptInformation>(FixedScriptInformationPath);
                }
                return _FixedScriptInformation;
            }
        }

        /// <summary>
        /// Fixed Script Task拡張子
        /// </summary>
        [IgnoreDataMember]
        public const string FixedScriptParameterExtension = ".json";

        #endregion

        #region コンストラクタ

        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        public FixedScriptTask(
            string name,
            string fixedScriptPath,
            string fixedScriptInformationPath
            )
        {
            // Each new instance gets a fresh inspector; Clone replaces it afterwards with the
            // source's inspector.
            Inspector = new ScriptTaskInspector();

            Name = name;
            // New tasks start disabled, and IsCreatable and IsExecutable stay false until this is
            // set to true.
            UseFixedScript = false;
            FixedScriptPath = fixedScriptPath;
            FixedScriptInformationPath = fixedScriptInformationPath;
            // The information is read from the path exactly as passed, before Initialize resolves
            // it against the runtime directory.
            _FixedScriptInformation = JsonSerializer.Deserialize<FixedScriptInformation>(fixedScriptInformationPath);
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// 初期化
        /// Task工程で不特定のTaskOutputに対しTaskInspectionOutputを生成するタスクを実行するFixedScriptから実行される
        /// </summary>
        /// <param name="runtimeFilePath">runtimeファイルパス</param>
        /// <param name="scriptParameterType">FixedScriptParameter.Typeの型変換後のタスクパラメータ型</param>
        public void Initialize(string runtimeFilePath, Type scriptParameterType)
        {
            if (runtimeFilePath == null)
            {
                throw new ArgumentNullException(nameof(runtimeFilePath));
            }

            // ファイルパスはruntimeからの相対パスで指定されているため、絶対パスに変換する。
            FixedScriptInformationPath = FixedScriptInformationPath != null ? Path.Combine(Path.GetDirectoryName(runtimeFilePath) ?? string.Empty, FixedScriptInformationPath) : null;
            FixedScriptPath = FixedScriptPath != null ? Path.Combine(Path.GetDirectoryName(runtimeFilePath) ?? string.Empty, FixedScriptPath) : null;

            // Create uses this type's namespace and assembly, and Warmup instantiates it, so both
            // need this call to happen first.
            Inspector.ScriptParameterType = scriptParameterType;

            // With no information path, the information loaded earlier is kept.
            if (FixedScriptInformationPath == null)
            {
                return;
            }
            _FixedScriptInformation = JsonSerializer.Deserialize<FixedScriptInformation>(FixedScriptInformationPath);
        }

        /// <summary>
        /// スクリプト生成可能か
        /// </summary>
        /// <returns>スクリプト生成可能か</returns>
        public bool IsCreatable()
        {
            // Requires the flag and both files to exist; File.Exists is false for null paths.
            return UseFixedScript
                && File.Exists(FixedScriptPath)
                && File.Exists(FixedScriptInformationPath);
        }

        /// <summary>
        /// スクリプト実行可能か
        /// </summary>
        /// <returns>スクリプト実行可能か</returns>
        public bool IsExecutable()
        {
            // True only after Create has assigned Script.
            return UseFixedScript && Script != null;
        }

        /// <summary>
        /// スクリプトを生成する
        /// </summary>
        /// <exception cref="CompilationErrorException"></exception>
        /// <exception cref="Exception"></exception>
        public void Create()
        {
            try
            {
                // ライブラリ参照設定を行う。
                var typeNamespace = Inspector.ScriptParameterType;
                // The parameter type's namespace is imported so the script can name its types
                // unqualified. A null ScriptParameterType throws here, and the exception is logged
                // and rethrown.
                var imports = new List<string>
                {
                    "System",
                    "System.Linq",
                    "System.IO",
                    "Belsarel.VI.Core.Data",
                    "Belsarel.VI.Core.Prediction.Image.Inspection",
                    "Belsarel.VI.Core.Prediction.Image.Output",
                    typeNamespace.Namespace
                };

                var scriptOptions = ScriptOptions.Default
                    .WithImports(imports)
                    .WithReferences(typeof(object).Assembly)          // System.Private.CoreLib
                    .WithReferences(typeof(Enumerable).Assembly)
                    .WithReferences(typeof(File).Assembly)
                    .WithReferences(typeNamespace.Assembly);          // ScriptParameterType

                // On a cache hit, the cached Script is reused as it was first created, with that
                // creation's options and globals type. The options built just above are then
                // unused.
                var fixedScriptFileHash = FileHash.Create(FixedScriptPath);
                if (ScriptDictionary.Keys.Contains(fixedScriptFileHash))
                {
                    Script = ScriptDictionary[fixedScriptFileHash];
                }
                else
                {
                    using (var fileStream = File.OpenRead(FixedScriptPath))
                    {
                        // The parameter type becomes the script's globals type, so its members are
                        // visible to the script as globals. CSharpScript.Create does not compile;
                        // compilation happens when the script is compiled or first run.
                        Script = CSharpScript.Create(fileStream, scriptOptions, typeNamespace);
                        // Dictionary.Add throws if the key is already present.
                        ScriptDictionary.Add(fixedScriptFileHash, Script);
                    }
                }

                // Create Inspector Script
                Inspector.Script = Script;
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error($"Fail to execute FixedTask.Create()", ex, false);
                throw;
            }
        }

        /// <summary>
        /// Fixed Script Taskを実行する
        /// </summary>
        /// <param name="taskOutputs">Task工程の実行結果</param>
        /// <param name="image">入力画像</param>
        /// <param name="filePath">実行データを保持するファイルパス</param>
        /// <returns>検査結果</returns>
        public ITaskOutput Process(IEnumerable<ITaskOutput> taskOutputs, IImage image, string filePath = null)
        {
            var start = DateTime.Now;

            LogManager.Logger.Debug("Start FixedScriptTask.Process: " + Name);

            // The outputs are copied into a list and wrapped with the image and the information's
            // parameters. If FixedScriptInformation is null, reading Parameters throws
            // NullReferenceException.
            var inspectionFixedScriptParameter = new TaskOutputList(taskOutputs.ToList(), image,
                FixedScriptInformation.Parameters);

            var result = Inspector?.Evaluate(inspectionFixedScriptParameter, filePath);
            // A null inspector or a null evaluation yields null instead of a ScriptTaskOutput.
            if (result == null)
            {
                return null;
            }

            LogManager.Logger.Debug("End FixedScriptTask.Process: " + Name);
            // Wraps the inspection result with this task's name and the start and end times of the
            // run.
            return new ScriptTaskOutput(result)
            {
                Name = Name,
                StartTime = start,
                EndTime = DateTime.Now
            };
        }

        /// <summary>
        /// Fixed Executed Scriptを事前実行
        /// </summary>
        public void Warmup()
        {
            try
            {
                // ScriptParameterType must implement IScriptParameter and have a public
                // parameterless constructor. Otherwise the exception goes to the general catch, is
                // logged and rethrown.
                IScriptParameter dummyOcrParameter = (IScriptParameter)Activator.CreateInstance(Inspector.ScriptParameterType);
                // Starts the script once with a default-constructed parameter object as its
                // globals.
                Script.RunAsync(dummyOcrParameter);
            }
            catch (CompilationErrorException ex)
            {
                LogManager.Logger.Error("An error occurs while pre-executing real-time Fixed Executed Script", ex, false);
                throw;
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("In an unexpected way, an error has occurred while pre-executing real-time Fixed Execute Script.", ex, false);
                throw;
            }
        }

        /// <summary>
        /// インスタンスを複製する。
        /// </summary>
        public FixedScriptTask Clone()
        {
            // Rerunning the constructor re-reads the information file from the current path. The
            // Inspector instance is then shared with the source, not copied, and Script is not
            // carried over, so the clone needs Create before IsExecutable returns true.
            return new FixedScriptTask(
                Name,
                FixedScriptPath,
                FixedScriptInformationPath
            )
            {
                Inspector = Inspector,
                UseFixedScript = UseFixedScript
            };
        }

        #endregion
    }
}
