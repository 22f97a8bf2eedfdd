/*
 * Base for JSON configuration classes that load and save themselves. T names the derived type, so
 * Load can return it directly and Save can hand it to AtomicJsonSerializer. Load resolves the
 * folder and file name, reads the file or creates a default instance, and records FilePath and
 * UpdateTime. Save must come after Load, or after FilePath has been set, because it writes to
 * FilePath.
 */
using Belsarel.VI.Core.Serialization;
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
  [DataContract]
  public class BaseAppConfig<T> where T : BaseAppConfig<T>, new()
  {
    //========================================
    // Member variables.
    //========================================
    private string? _FilePath;
    private DateTime _UpdateTime = new DateTime();

    //========================================
    // Properties.
    //========================================
    public static string RuntimeName
    {
      get
      {
        return Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
      }
    }

    public static string ConfigDirectoryName
    {
      get
      {
        return "Config";
      }
    }

    public static string ConfigFileExtension
    {
      get
      {
        return ".config";
      }
    }

    public string FilePath
    {
      get
      {
        return _FilePath;
      }

      set
      {
        _FilePath = value;
      }
    }

    /// <summary>
    /// Only Load and Save set this. It holds the file's last write time after a read or a save, or
    /// the current clock time for a freshly created default instance.
    /// </summary>
    public DateTime UpdateTime
    {
      get
      {
        return this._UpdateTime;
      }

      private set
      {
        this._UpdateTime = value;
      }
    }

    public static string ProfileDirectoryName
    {
      get
      {
        return "Profile";
      }
    }

    //========================================
    // Public methods.
    //========================================
    public BaseAppConfig()
    {
      // Calling the [OnDeserializing] hook here means any setup placed in it applies both to
      // instances built with new T() and to instances created by a serializer that honours the
      // attribute.
      OnDeserializing(default);
    }

    public static T Load(string? baseDirectoryPath = null, string? selectConfigFileName = null, bool addConfigDirectoryName = true)
    {
      //========================================
      // URA・ｽﾋの厄ｿｽﾊ将・ｽﾍ黷ｽ・ｽﾌス・ｽe・ｽﾇに置・ｽ・ｽ・ｽ・ｽﾄゑｿｽ・ｽ・ｽ・ｽ・ｽﾆ既ｿｽ・ｽﾉ会ｿｽ・ｽ・ｽ・ｽﾄゑｿｽ・ｽ・ｽ
      //========================================
      string configDirectoryPath = ConfigDirectoryName;
      // Directory choice: without a base path, the relative folder Config under the current
      // working directory is used. With a base path, base\Config is used, or base itself when
      // addConfigDirectoryName is false.
      if (string.IsNullOrEmpty(baseDirectoryPath) == false)
      {
        if (addConfigDirectoryName == true)
        {
          configDirectoryPath = Path.Combine(baseDirectoryPath, ConfigDirectoryName);
        }
        else
        {
          configDirectoryPath = baseDirectoryPath;
        }
      }

      if (Directory.Exists(configDirectoryPath) == false)
      {
        Directory.CreateDirectory(configDirectoryPath);
      }

      

      string configFileName;
      if (string.IsNullOrEmpty(selectConfigFileName) == true)
      {
        // The default file name comes from the entry assembly, for example MyApp.exe gives
        // MyApp.config.
        configFileName = RuntimeName + ConfigFileExtension;
      }
      else
      {
        configFileName = selectConfigFileName;
      }
      string configFilePath = Path.Combine(configDirectoryPath, configFileName);

      T config = default;
      if (File.Exists(configFilePath) == true)
      {
        config = JsonSerializer.Deserialize<T>(configFilePath);
        config.UpdateTime = File.GetLastWriteTime(configFilePath);
      }
      else
      {
        // A missing file yields a default instance, which is not written to disk until Save is
        // called.
        config = new T();
        config.UpdateTime = DateTime.Now;
      }
      config.FilePath = configFilePath;

      return config;
    }

    [OnDeserializing]
    private void OnDeserializing(StreamingContext context)
    {

    }

    public virtual void Save()
    {
      AtomicJsonSerializer.Serialize((T)this, FilePath, null, true, true);
      // Save always keeps a .mbk backup of the previous file and writes with write-through.
      // UpdateTime is then read back from the file system so it matches the saved file.
      this.UpdateTime = File.GetLastWriteTime(FilePath);     
    }
  }
}
