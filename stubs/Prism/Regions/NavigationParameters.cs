// Stand-in for Prism's Prism.Regions.NavigationParameters.
namespace Prism.Regions
{
    /// <summary>Values handed to the view model navigated to, by key.</summary>
    public class NavigationParameters : Dictionary<string, object>
    {
        public T GetValue<T>(string key) => (T)this[key];
    }
}
