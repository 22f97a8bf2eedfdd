// Stand-in for Prism's Prism.Unity.UnityContainerExtension: hands every call on to the Unity container.
using Prism.Ioc;
using Unity;

namespace Prism.Unity
{
    /// <summary>Prism's container interfaces over one Unity container.</summary>
    public class UnityContainerExtension : IContainerRegistry, IContainerProvider
    {
        public IUnityContainer Instance { get; } = new UnityContainer();

        public void RegisterInstance<TInterface>(TInterface instance) => Instance.RegisterInstance(instance);

        public void RegisterForNavigation<TView>(string name = null) => Instance.RegisterType(typeof(object), typeof(TView), name ?? typeof(TView).Name);

        public T Resolve<T>() => Instance.Resolve<T>();

        public object Resolve(Type type, string name = null) => Instance.Resolve(type, name);
    }
}
