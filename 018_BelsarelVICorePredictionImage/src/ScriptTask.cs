/*
 * Runs a user C# script as an inspection step over the outputs of earlier tasks. The expected call
 * order is Initialize, IsCreatable, Create, Warmup, and then Process for each image. Initialize
 * resolves ScriptPath and records the parameter type. Create builds a Roslyn script, reusing one
 * from a cache shared by all instances when the key matches, and hands it to the Inspector.
 * Process wraps the prior outputs and the image and asks the Inspector to evaluate them. Save
 * writes a new script file only when none exists, and Clone copies settings but not the built
 * script.
 */
namespace Belsarel.VI.Core.Prediction.Image;
#region USING

#endregion

/// <summary>
/// Scriptタスククラス
/// <summary>
[Serializable , DataContract]
public class ScriptTask
{
    #region PROPERTIES
    /// <summary>
    /// Script名を取得または設定
    /// </summary>
    [DataMember(Name="name")]
    public string? Name { get; set; }

    /// <summary>
    /// Scriptを利用するか否かを取得または設定
    /// </summary>
    [DataMember(Name="useScript")]
    public bool UseScript { get; set; }

    /// <summary>
    /// Scriptのパスを取得または設定
    /// </summary>
    [DataMember(Name="scriptPath")]
    public string? ScriptPath { get; set; }

    /// <summary>
    /// 検査結果を取得または設定
    /// </summary>
    [DataMember(Name="inspector")]
    public VI.Core.Prediction.Image.Inspection.ScriptTaskInspector Inspector { get; private set; }
    #endregion

    #region FIELDS
    /// <summary>
    /// The cache is static, so every ScriptTask in the process shares one dictionary. A script
    /// built once for a key is reused by any later task that produces the same key.
    /// </summary>
    [IgnoreDataMember]
    static Dictionary<string,Microsoft.CodeAnalysis.Scripting.Script>? ScriptDictionary = new();

    /// <summary>
    /// This field holds the script produced by Create. It stays null until Create succeeds, and
    /// IsExecutable depends on that.
    /// </summary>
    [IgnoreDataMember]
    Microsoft.CodeAnalysis.Scripting.Script? Script = null;
    #endregion
    
    #region CONSTRUCTOR
    /// <summary>
    /// デフォルトコンストラクタ
    /// <summary>
    public ScriptTask()
    {
        // Created here so Inspector is never null on a constructed instance; Clone gives the copy
        // its own new object.
        this.Inspector = new VI.Core.Prediction.Image.Inspection.ScriptTaskInspector();
    }
    #endregion

    #region METHODS

    #region INITIALIZE
    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Initialize( string runtimeFilePath, Type scriptParameterType)
    {
        // runtimeFilePath is required because its directory is the base for a relative ScriptPath.
        if (runtimeFilePath is null)
        {
            throw new ArgumentNullException(nameof(runtimeFilePath));
        }


        if (this.ScriptPath is not null)
        {
            // For example, runtime file dir/run.json with ScriptPath scripts/a.csx gives
            // dir/scripts/a.csx. If ScriptPath is already absolute, Path.Combine returns it
            // unchanged. Each call combines again, so Initialize should run once per instance for
            // a relative path.
            this.ScriptPath = Path.Combine(Path.GetDirectoryName(runtimeFilePath) ?? string.Empty, this.ScriptPath);
        }

        // Create and Warmup both read this type, so Initialize must run before either of them.
        this.Inspector.ScriptParameterType = scriptParameterType;
    }
    #endregion

    #region IS RUNNABLE
    /// <summary>
    /// Scriptが生成可能か判定処理
    /// </summary>
    public bool IsCreatable()
    {
        // File.Exists returns false for a null or missing path, so an unset ScriptPath makes this
        // false without throwing.
        return (this.UseScript && File.Exists(this.ScriptPath));
    }

    /// <summary>
    /// Scriptが実行可能か判定処理
    /// </summary>
    public bool IsExecutable()
    {
        // This is true only after Create has stored a script on this instance. A fresh Clone
        // returns false here.
        return (this.UseScript && this.Script is not null);
    }
    #endregion

    #region CREATE WARMUP
    /// <summary>
    /// Scriptを生成
    /// </summary>
    public void Create()
    {
        try
        {
            // The parameter type becomes the script's globals type. Its namespace is imported and
            // its assembly referenced, so the script can use that type's members directly.
            var type = this.Inspector.ScriptParameterType;

            var imports = new List<string>
            {
                nameof(System),
                $"{nameof(System)}.{nameof(System.IO)}",
                $"{nameof(System)}.{nameof(System.Collections)}.{nameof(System.Collections.Generic)}",
                $"{nameof(System)}.{nameof(System.Linq)}",
                type.Namespace!
            };

            var options = Microsoft.CodeAnalysis.Scripting.ScriptOptions.Default
                .WithImports(imports)
                .WithReferences(typeof(object).Assembly)
                .WithReferences(typeof(System.Linq.Enumerable).Assembly)
                .WithReferences(typeof(File).Assembly)
                .WithReferences(type.Assembly);
                
            #region ScriptCache
            // The cache key comes from FileHash.Create on the path. Options and parameter type are
            // not part of the key, so a cached entry is reused whatever this task's parameter type
            // is.
            var key = FileHash.Create(this.ScriptPath!);
            // On a cache miss, the file is read into a new script and the script is added under
            // the key. A second task with the same key then takes the first branch.
            if(ScriptDictionary!.Keys.Contains(key))
            {
                this.Script = ScriptDictionary[key];
            }
            else
            {
                using var fs = File.OpenRead(this.ScriptPath!);
                // The stream is disposed at the end of this else block by the using declaration.
                this.Script = Microsoft.CodeAnalysis.CSharp.Scripting.CSharpScript.Create(fs,options,type,null);
                ScriptDictionary.Add(key, this.Script);
            }
            #endregion

            // The Inspector receives the same Script object, whether cached or new. Evaluate in
            // Process works from that object.
            this.Inspector.Script =this.Script;
        }
        catch(Exception e)
        {
            // Failures such as a missing file or a parameter type never set are logged here and
            // then rethrown.
            LogManager.Logger.Error($"{nameof(ScriptTask)}.{nameof(Create)}", e, false);
            throw;
        }
    }
    #endregion

    #region PROCESS
    /// <summary>
    /// Scriptのタスク処理
    /// </summary>
    public VI.Core.Prediction.Image.Output.ITaskOutput? Process(IEnumerable<Output.ITaskOutput> taskOutputs, IImage image, string? filePath = null)
    {
        // The start time is taken before the inputs are wrapped, so the output's time span
        // includes building the list and the evaluation.
        var startTime = DateTime.Now;
        LogManager.Logger.Debug($"Start {nameof(ScriptTask)} {this.Name}", (Exception?)null);
        // ToList materializes taskOutputs once, so a lazy sequence is enumerated only at this
        // point.
        var list = new Output.TaskOutputList(taskOutputs.ToList(), image);

        var evaluate = 
            this.Inspector?.Evaluate(list, filePath);
        // A null Inspector or a null result returns null early. In that case the Finish debug line
        // is not written and no output is created.
        if(evaluate is null) return null;
      
        LogManager.Logger.Debug($"Finish {nameof(ScriptTask)} {this.Name}", (Exception?)null);
        // The output takes this task's Name together with wall-clock start and end times from
        // DateTime.Now.
        return new Output.ScriptTaskOutput(evaluate!)
        {
            Name      = this.Name,
            StartTime = startTime,
            EndTime   = DateTime.Now
        };
    }
    #endregion

    #region WARMUP
    /// <summary>
    /// ウォームアップ
    /// </summary>
    public void Warmup()
    {
        try
        {
            // This builds a parameter instance with the type's parameterless constructor. If the
            // type does not implement IScriptParameter, the cast throws, and the general catch
            // below logs and rethrows it.
            var tmp = (IScriptParameter?)Activator.CreateInstance(this.Inspector.ScriptParameterType);
            // The task returned by RunAsync is not awaited. Warmup therefore returns without
            // waiting for the run, and only exceptions thrown before RunAsync returns reach these
            // catch blocks. The ! means Create must already have set Script.
            this.Script!.RunAsync(tmp);
        }
        catch(Microsoft.CodeAnalysis.Scripting.CompilationErrorException e)
        {
            LogManager.Logger.Error($"{nameof(ScriptTask)}.{nameof(Warmup)}", e, false);
            throw;
        }
        catch(Exception e)
        {
            LogManager.Logger.Error($"{nameof(ScriptTask)}.{nameof(Warmup)}", e, false);
            throw;
        }
    }
    #endregion

    #region SAVE
    /// <summary>
    /// スクリプトを保存
    /// </summary>
    public void Save(string code)
    {
        // Path.GetDirectoryName returns null for a null path or a root path. In either case an
        // error is logged with no exception and nothing is written.
        var directory = Path.GetDirectoryName(this.ScriptPath);
        if(directory is null)
        {
            LogManager.Logger.Error($"{nameof(ScriptTask)}.{nameof(Save)}", (Exception?)null, false);
            return;
        }

        if (Directory.Exists(directory) is false)
        {
            Directory.CreateDirectory(directory);
        }

        // An existing file is never overwritten. When the file is already present, the passed code
        // is discarded.
        if(File.Exists(this.ScriptPath)) return;

        // File.CreateText creates the file, and the using declaration disposes the writer,
        // flushing the code when the method ends.
        using var sw = File.CreateText(this.ScriptPath!);
        sw.Write(code);
    }
    #endregion

    #region CLONE
    /// <summary>
    /// 複製処理
    /// <summary>
    public ScriptTask Clone()
    {
        // The clone gets its own Inspector instance with the same parameter type and does not
        // copy the compiled Script, so it must call Create again before IsExecutable is true.
        return new ScriptTask()
        {
            Name       = this.Name,
            UseScript  = this.UseScript,
            ScriptPath = this.ScriptPath,
            Inspector  = new VI.Core.Prediction.Image.Inspection.ScriptTaskInspector() { ScriptParameterType = this.Inspector.ScriptParameterType }
        };
    }
    #endregion

    #endregion
}
