// Part of the stand-in for Prism.Forms (Prism.Unity.Forms): the application base that sets up the container and navigation.
using Prism.Ioc;
using Prism.Navigation;
using Xamarin.Forms.Internals;

namespace Prism.Unity
{
    public abstract class PrismApplication : Xamarin.Forms.Application
    {
        /// <summary>The container (for the phone host and tests).</summary>
        public IContainerProvider Container { get; }

        /// <summary>The application's navigation service, bound to no page.</summary>
        protected INavigationService NavigationService { get; }

        protected PrismApplication(IPlatformInitializer initializer = null, bool setFormsDependencyResolver = false)
        {
            var container = new UnityContainerExtension();
            UnityContainerExtension.Current = container;
            Container = container;
            initializer?.RegisterTypes(container);
            RegisterTypes(container);
            if (setFormsDependencyResolver)
                DependencyResolver.ResolveUsing(type => container.TryResolve(type));
            NavigationService = container.Resolve<INavigationService>();
            OnInitialized();
        }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();
    }
}
