// Stand-in for Prism's Prism.Regions.NavigationContext.
namespace Prism.Regions
{
    /// <summary>The parameters of one navigation.</summary>
    public class NavigationContext
    {
        public NavigationContext(NavigationParameters parameters) => Parameters = parameters ?? new NavigationParameters();

        public NavigationParameters Parameters { get; }
    }
}
