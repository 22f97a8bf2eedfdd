/*
 * Resolves the per-user and machine-wide data folders and the version numbers of the running
 * application, mostly from attributes of its entry assembly. When the application runs as an MSIX
 * package, it also maps a LocalApplicationData path to the package's redirected location.
 * GetRealAppDataDirectoryPath first asks PowerShell whether the package is installed, and only
 * then rewrites the path under the package's LocalCacheFolder. QuotePowerShellLiteral makes the
 * caller's path safe to embed in that command. Every property is recomputed on each read and
 * nothing is cached.
 */
using Belsarel.VI.Core.Logging;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Belsarel.VI.App.Common
{
  /// <summary>
  /// AppData・ｽﾖ連・ｽﾌ柑ｿｽ
  /// </summary>
  public static class AppData
  {
    //========================================
    // Properties.
    //========================================
    /// <summary>
    /// ・ｽA・ｽv・ｽ・ｽ・ｽﾉ包厄ｿｽﾄゑｿｽﾄゑｿｽ・ｽﾇ抵ｿｽ・ｽEﾝ奄ｿｽﾇ奄ｿｽ・ｽﾟに使用・ｽ・ｽ・ｽ・ｽ・ｽf・ｽ[・ｽ^・ｽ・ｽ・ｽ・ｽﾎゑｿｽ。ｽﾌ将・ｽ﨧o・ｽﾍゑｿｽ。ｽ・ｽ
    /// </summary>
    public static string AppDataDirectoryPath
    {
      // Builds LocalApplicationData\Company\Title from the entry assembly's AssemblyCompany and
      // AssemblyTitle attributes. Both attributes must be present: a missing one makes
      // GetCustomAttribute return null, and reading its member then throws.
      get
      {
        AssemblyCompanyAttribute AttributeAssemblyCompany = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyCompanyAttribute));
        AssemblyTitleAttribute AttributeAssemblyTitle = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyTitleAttribute));
        string AppDataDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AttributeAssemblyCompany.Company, AttributeAssemblyTitle.Title);
        return AppDataDirectoryPath;
      }
    }

    /// <summary>
    /// ProgramData・ｽﾇ抵ｿｽ・ｽEﾝ奄ｿｽﾇ奄ｿｽ・ｽﾟに使用・ｽ・ｽ・ｽ・ｽ・ｽf・ｽ[・ｽ^・ｽ・ｽ・ｽ・ｽﾎゑｿｽ。ｽﾌジ・ｽ・ｽ・ｽ・ｽ・ｽg・ｽﾘゑｿｽ・ｽX・ｽgﾔゑｿｽ・ｽﾜゑｿｽ
    /// </summary>
    public static string ProgramDataDirectoryPath
    {
      // Same composition as AppDataDirectoryPath, but rooted at CommonApplicationData, so the
      // folder is shared by all users of the machine.
      get
      {
        AssemblyCompanyAttribute AttributeAssemblyCompany = (AssemblyCompanyAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyCompanyAttribute));
        AssemblyTitleAttribute AttributeAssemblyTitle = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyTitleAttribute));
        string AppDataDirectoryPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AttributeAssemblyCompany.Company, AttributeAssemblyTitle.Title);
        return AppDataDirectoryPath;
      }
    }

    /// <summary>
    /// ・ｽ・ｽ・ｽ・ｽ・ｽﾜゑｿｽ。ｽﾌバｿｽ[・ｽW・ｽ・ｽ・ｽX・ｽ・ｽ・ｽﾔゑｿｽ・ｽﾜゑｿｽ・ｽA
    /// </summary>
    public static Version AppVersion
    {
      get
      {
        // This is the version of the entry assembly, not of this library.
        Version AppVersion = Assembly.GetEntryAssembly().GetName().Version;
        return AppVersion;
      }
    }

    /// <summary>
    /// MSIXﾌバｿｽ[・ｽW・ｽ・ｽ・ｽX・ｽ・ｽ・ｽﾔゑｿｽ・ｽﾜゑｿｽ・ｽB
    /// </summary>
    public static Version MsixPackageVersion
    {
      get
      {
        try
        {
          Assembly Assembly = Assembly.GetExecutingAssembly();
          string? RootDirectoryPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
          LogManager.Logger.Information("File Check: " + RootDirectoryPath);
          string AppxManifestFilePath = Path.Combine(RootDirectoryPath, "..", "AppxManifest.xml");
          LogManager.Logger.Information("File Check: " + AppxManifestFilePath);
          if (File.Exists(AppxManifestFilePath))
          {
            return new Version(System.Xml.Linq.XDocument.Load(AppxManifestFilePath).Descendants().First(x => x.Name.LocalName == "Identity").Attributes().First(x => x.Name.LocalName == "Version").Value);
          }
          return new Version(0, 0, 0, 0);
        }
        catch (Exception Ex)
        {
          LogManager.Logger.Error("Failed to acquire the version of the MSIX package.", Ex);
          return new Version(0, 0, 0, 0);
        }
      }
    }

    //========================================
    // Public methods.
    //========================================
    public static string GetRealAppDataDirectoryPath(string targetPath)
    {
      // Null or empty input is returned unchanged without starting PowerShell.
      if(string.IsNullOrEmpty(targetPath))
      {
        return targetPath;
      }

      //========================================
      // MSIX ・ｽﾅ会ｿｽ・ｽAPPX・ｽ・ｽ・ｽﾔゑｿｽ・ｾﾝゑｿｽと・ｽ・ｽ・ｽ・ｽ
      //========================================
      bool isMSIX = false;

      using System.Diagnostics.Process p = new System.Diagnostics.Process();
      p.StartInfo = new System.Diagnostics.ProcessStartInfo()
      {
        FileName = @"powershell.exe",
        Arguments = "",
        RedirectStandardInput = true,
        UseShellExecute = false,
        RedirectStandardOutput = true,
        CreateNoWindow = true
      };

      // The command exits with code 1 when no installed package matches the name. Otherwise it
      // evaluates the quoted path as a plain string expression and ends with code 0, which is
      // taken below to mean MSIX mode. The call blocks until PowerShell exits, so every call pays
      // for a process start.
      p.StartInfo.Arguments += @"-Command ""if (-not (Get-AppPackage -Name Valsavo.Belsarel.VisionInspector)) { exit 1 }; ";
      // targetPath is embedded as a single-quoted PowerShell literal, so quote characters or $
      // signs in the path cannot end the string or expand variables.
      p.StartInfo.Arguments += QuotePowerShellLiteral(targetPath) + "\"";
      p.Start();
      p.WaitForExit();
      if (p.ExitCode == 0)
      {
        isMSIX = true;
      }


      if (!isMSIX)
      {
        LogManager.Logger.Debug($"Real AppData path: {targetPath}");
        return targetPath;
      }

      string actualAppDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
      LogManager.Logger.Debug($"Actual path: {actualAppDataPath}");


      if (targetPath.IndexOf(actualAppDataPath, StringComparison.Ordinal) >= 0)
      {
        string targetExactlyPath = targetPath.Remove(0, actualAppDataPath.Length);
        if (targetExactlyPath.StartsWith(Path.DirectorySeparatorChar.ToString() ?? "", StringComparison.Ordinal))
        {
          targetExactlyPath = targetExactlyPath.Remove(0, 1);
        }
        string localCacheFolderPath = Windows.Storage.ApplicationData.Current.LocalCacheFolder.Path;
        LogManager.Logger.Debug($"Cache folder: {localCacheFolderPath}");

        string realAppdataPath = Path.Combine(localCacheFolderPath, @"Local", targetExactlyPath);
        LogManager.Logger.Debug($"Real AppData path: {realAppdataPath}");

        // The redirected path is returned only if it already exists as a file or directory;
        // otherwise the original path is kept.
        if (Directory.Exists(realAppdataPath) || File.Exists(realAppdataPath))
        {
          return realAppdataPath;
        }
        else
        {
          LogManager.Logger.Debug($"Cannot access MSIX_APPDATA, returning the specified value as is: {targetPath}");
        }
      }

      return targetPath;
    }

    //========================================
    // Private methods.
    //========================================
    private static string QuotePowerShellLiteral(string value)
    {
      // Wraps the value in single quotes and doubles every straight or typographic single quote,
      // which PowerShell also accepts as quote characters; a'b becomes 'a''b'.
      StringBuilder builder = new StringBuilder("'");
      foreach (char c in value)
      {
        if (c == '\'' || c == '\u2018' || c == '\u2019' || c == '\u201A' || c == '\u201B')
        {
          builder.Append(c);
        }
        builder.Append(c);
      }
      return builder.Append('\'').ToString();
    }
  }
}
