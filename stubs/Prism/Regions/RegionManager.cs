// Stand-in for Prism's Prism.Regions.RegionManager: a region is a ContentControl named by the
// attached RegionName property; navigating resolves the view by name and makes it the content.
using System.Windows;
using System.Windows.Controls;
using Prism.Ioc;

namespace Prism.Regions
{
    /// <summary>Holds the region hosts and navigates them.</summary>
    public class RegionManager : IRegionManager
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, (d, e) => Regions[(string)e.NewValue] = (ContentControl)d));

        private static readonly Dictionary<string, ContentControl> Regions = new Dictionary<string, ContentControl>();

        private readonly IContainerProvider container;

        public RegionManager(IContainerProvider container) => this.container = container;

        public static string GetRegionName(DependencyObject obj) => (string)obj.GetValue(RegionNameProperty);

        public static void SetRegionName(DependencyObject obj, string value) => obj.SetValue(RegionNameProperty, value);

        public void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters)
        {
            var view = container.Resolve(typeof(object), source);
            Regions[regionName].Content = view;
            if ((view as FrameworkElement)?.DataContext is INavigationAware navigationAware)
            {
                navigationAware.OnNavigatedTo(new NavigationContext(navigationParameters));
            }
        }
    }
}
