/*
 * Extracts the bundled Licenses.zip from location into the AppData folder only when the archive
 * has changed. The zip's last write time, formatted as text, is stored in a stamp file, and a
 * matching stamp skips the work.
 */
using Belsarel.VI.Core.Logging;
using System.Globalization;
using System.IO;
using System.IO.Compression;

namespace Belsarel.VI.App.Common
{
  public class OSSLicenseLocator
  {

    /// <summary>
    /// ╉脰╉は╉脰 zip ˆ脙╉脰╂は。
    /// </summary>
    private const string LicensesZipFileName = "Licenses.zip";

    /// <summary>
    /// ━ラ╉ฒ╉ใゃ填
    /// </summary>
    private const string LicensesDirectoryName = "Licenses";

    /// <summary>
    /// ╀━ラ╉ฒ╉ใゃ填
    /// </summary>
    private const string DataDirectoryName = ".Licenses";

    public static void UnzipLicenses(string location)
    {
      string zipFilePath = Path.Combine(location, LicensesZipFileName);

      // The time is formatted with the current culture, so the '/' and ':' separators follow that
      // culture, and a culture change also forces a new extraction.
      string date = File.GetLastWriteTime(zipFilePath).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.CurrentCulture);

      string dataDirectoryPath = Path.Combine(AppData.AppDataDirectoryPath, DataDirectoryName);
      if(File.Exists(dataDirectoryPath))
      {
        string prevDate = File.ReadAllText(dataDirectoryPath);
        if (date == prevDate)
        {
          return;
        }
      }

      LogManager.Logger.Information("ˆ脙โ╀╫รพ。");
      string licensesDirectoryPath = Path.Combine(AppData.AppDataDirectoryPath, LicensesDirectoryName);
      if (Directory.Exists(licensesDirectoryPath))
      {
        // The old Licenses folder is removed first, because ExtractToDirectory without an
        // overwrite flag fails on files that already exist.
        Directory.Delete(licensesDirectoryPath, true);
      }
      ZipFile.ExtractToDirectory(zipFilePath , AppData.AppDataDirectoryPath);

      // The stamp is written only after extraction succeeds, so a failed run is retried the next
      // time.
      File.WriteAllText(dataDirectoryPath, date);

    }
  }
}
