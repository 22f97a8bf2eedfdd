/*
 * Merges this assembly's shared Resources.xaml into the running application's resources.
 */
using System.Windows;

namespace Belsarel.VI.App.Common.Components
{
    /// <summary>共通コンポーネントのリソースをアプリケーションに読み込みます。</summary>
    public static class ResourceDictionaryInitializer
    {
        /// <summary>共通リソースディクショナリをアプリケーションのリソースに追加します。</summary>
        public static void Initialize()
        {
            // Application.Current must already exist, and each call adds another copy of the
            // dictionary.
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/Belsarel.VI.App.Common.Components;component/src/Resources.xaml"),
            });
        }
    }
}
