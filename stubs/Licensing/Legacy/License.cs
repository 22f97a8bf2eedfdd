// Stand-in for the maker's licence client (Belsarel.VI.Core.Licensing.Legacy), which cannot be had here.
namespace Belsarel.VI.Core.Licensing.Legacy
{
    /// <summary>
    /// ライセンス要求
    /// </summary>
    public class License
    {
        /// <summary>
        /// 要求を出したマシン名
        /// </summary>
        public string MachineName { get; private set; }

        /// <summary>
        /// このマシンからのライセンス要求を作成する
        /// </summary>
        public static License CreateLocalRequest()
        {
            return new License { MachineName = Environment.MachineName };
        }
    }
}
