// Stand-in for Prism's application classes (Prism.PrismApplicationBase, Prism.DryIoc.PrismApplication):
// the container is filled by RegisterTypes, then OnInitialized opens the first page.
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }

    public abstract class PrismApplicationBase : Application
    {
        protected PrismApplicationBase(IPlatformInitializer initializer)
        {
            var container = new Container();
            ContainerLocator.Container = container;
            NavigationService = new PageNavigationService(container);
            // Only the navigation service is registered here, while Prism also registers its
            // dialog, event aggregator and other services before RegisterTypes.
            container.RegisterInstance(NavigationService);
            initializer?.RegisterTypes(container);
            RegisterTypes(container);
            OnInitialized();
        }

        protected INavigationService NavigationService { get; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}

namespace Prism.DryIoc
{
    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication(IPlatformInitializer initializer = null) : base(initializer)
        {
        }
    }
}
