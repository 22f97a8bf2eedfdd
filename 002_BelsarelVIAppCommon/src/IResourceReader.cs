using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// リソースデータ読み込みを示すインターフェイスです。
    /// </summary>
    public interface IResourceReader
    {
        /// <summary>
        /// AppSettings.jsonから取得されたデータを取得します。
        /// </summary>
        /// <typeparam name="T">取得データ型</typeparam>
        /// <param name="key">指定キー</param>
        /// <returns>取得データ</returns>
        T GetValue<T>(string key);
    }
}
