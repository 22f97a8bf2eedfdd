using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Imaging.Basler
{
  [DataContract]
  public class BaslerImagingDeviceConfig : FileBaseImagingDeviceConfig
  {
    private string m_Name;

    public override string Name
    {
      get { return m_Name; }
      set { m_Name = value; }
    }

    /// <summary>
    /// Set by the manager's static constructor when the pylon installation is found on PATH;
    /// empty until then.
    /// </summary>
    internal static string DefaultSettingsText { get; set; } = "";

    /// <summary>
    /// Accepts only pylon feature stream files (*.pfs).
    /// </summary>
    public override string SupportedFileTypeFilter => "Basler pylon Feature Stream File (*.pfs)|*.pfs";

    public override string DefaultSettingConfigApplication => DefaultSettingsText;
  }
}
