// Stand-in for the maker's licence client (Belsarel.VI.Core.Licensing), which cannot be had here.
namespace Belsarel.VI.Core.Licensing
{
    /// <summary>
    /// ライセンスの有効期限切れ
    /// </summary>
    public class LicenseExpiredException : Exception
    {
        public LicenseExpiredException() : base("The licence has expired or no valid licence was found.")
        {
        }
    }
}
