// Stand-in for the maker's licence client (Belsarel.VI.Core.Licensing), which cannot be had here.
namespace Belsarel.VI.Core.Licensing
{
    /// <summary>
    /// ライセンスファイルの時刻情報のずれ
    /// </summary>
    public class LicensefileTimecounterDeviationException : Exception
    {
        public LicensefileTimecounterDeviationException() : base("The licence file's time information deviates from this machine's clock.")
        {
        }
    }
}
