// Stand-in for Prism's Prism.Regions.INavigationAware.
namespace Prism.Regions
{
    /// <summary>A view model told when it is navigated to.</summary>
    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);
    }
}
