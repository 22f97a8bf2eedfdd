// Stand-in for Prism's Prism.Regions.IRegionManager.
namespace Prism.Regions
{
    /// <summary>Changes the content of named regions.</summary>
    public interface IRegionManager
    {
        /// <summary>Shows the view registered for navigation as <paramref name="source"/> in the region.</summary>
        void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters);
    }
}
