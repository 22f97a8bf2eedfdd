// Stand-in for Prism's Prism.Modularity.IModule.
using Prism.Ioc;

namespace Prism.Modularity
{
    /// <summary>A module that registers its types when the application starts.</summary>
    public interface IModule
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}
