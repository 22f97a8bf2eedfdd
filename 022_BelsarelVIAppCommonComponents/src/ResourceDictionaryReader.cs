using System.Windows;

namespace Belsarel.VI.App.Common.Components
{
    /// <summary>アプリケーションのリソースディクショナリからデータを読み込みます。</summary>
    public class ResourceDictionaryReader : IResourceReader
    {
        /// <summary>指定キーのリソースを取得します。</summary>
        /// <typeparam name="T">取得データ型</typeparam>
        /// <param name="key">指定キー</param>
        /// <returns>取得データ</returns>
        public T GetValue<T>(string key) => (T)Application.Current.FindResource(key);
    }
}
