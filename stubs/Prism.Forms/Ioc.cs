// Part of the stand-in for Prism.Forms (Prism.Unity.Forms): the container registry and provider, backed by Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Unity.Injection;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(Prism.Ioc.IContainerRegistry containerRegistry);
    }
}

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        void Register<TFrom, TTo>() where TTo : TFrom;
        void RegisterSingleton<TFrom, TTo>() where TTo : TFrom;
        void RegisterInstance<T>(T instance);
        void RegisterForNavigation<TPage>(string name = null) where TPage : Page;
        void RegisterForNavigation<TPage, TViewModel>(string name = null) where TPage : Page where TViewModel : class;
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);
        T Resolve<T>();
    }

    /// <summary>The Unity container with the navigation registrations; also builds pages and their view models.</summary>
    internal class UnityContainerExtension : IContainerRegistry, IContainerProvider
    {
        /// <summary>The container of the last PrismApplication created (XAML autowiring has no other way to reach it).</summary>
        internal static UnityContainerExtension Current { get; set; }

        readonly IUnityContainer _container = new UnityContainer();
        readonly Dictionary<string, (Type Page, Type ViewModel)> _pages = new Dictionary<string, (Type, Type)>();

        public UnityContainerExtension()
        {
            _container.RegisterFactory<INavigationService>(c => new PageNavigationService(this, null));
            _container.RegisterFactory<IPageDialogService>(c => new PageDialogService(null));
            _container.RegisterInstance<IContainerProvider>(this);
        }

        public void Register<TFrom, TTo>() where TTo : TFrom => _container.RegisterType<TFrom, TTo>();
        public void RegisterSingleton<TFrom, TTo>() where TTo : TFrom => _container.RegisterSingleton<TFrom, TTo>();
        public void RegisterInstance<T>(T instance) => _container.RegisterInstance(instance);
        public void RegisterForNavigation<TPage>(string name = null) where TPage : Page => AddPage(typeof(TPage), null, name);
        public void RegisterForNavigation<TPage, TViewModel>(string name = null) where TPage : Page where TViewModel : class
            => AddPage(typeof(TPage), typeof(TViewModel), name);

        void AddPage(Type page, Type viewModel, string name)
        {
            _pages[name ?? page.Name] = (page, viewModel);
            // Unity would pick the longest constructor (NavigationPage(Page root) gets a blank Page): pages are built parameterless.
            if (page.GetConstructor(Type.EmptyTypes) != null)
                _container.RegisterType(page, new InjectionConstructor());
        }

        public object Resolve(Type type) => _container.Resolve(type);
        public T Resolve<T>() => _container.Resolve<T>();

        /// <summary>For the Xamarin.Forms DependencyResolver: null for what the container cannot build.</summary>
        internal object TryResolve(Type type)
        {
            try { return _container.Resolve(type); }
            catch (Exception) { return null; }
        }

        /// <summary>Creates the page registered under the name and gives it its view model when it has no BindingContext yet.</summary>
        internal Page CreatePage(string name)
        {
            if (!_pages.TryGetValue(name, out var entry))
                throw new KeyNotFoundException($"No page is registered for navigation with the name '{name}'.");
            var page = (Page)_container.Resolve(entry.Page);
            if (page.BindingContext == null && entry.ViewModel != null)
                page.BindingContext = ResolveViewModel(entry.ViewModel, page);
            return page;
        }

        /// <summary>Sets the view model registered for the page's type, if there is one (ViewModelLocator.AutowireViewModel).</summary>
        internal void AutowireViewModel(Page page)
        {
            var viewModel = _pages.Values.FirstOrDefault(p => p.Page == page.GetType() && p.ViewModel != null).ViewModel;
            if (viewModel != null)
                page.BindingContext = ResolveViewModel(viewModel, page);
        }

        /// <summary>Resolves the view model with the navigation and dialog services bound to its page.</summary>
        internal object ResolveViewModel(Type viewModel, Page page) =>
            _container.Resolve(viewModel,
                new DependencyOverride<INavigationService>(Navigation.Xaml.Navigation.GetNavigationService(page)),
                new DependencyOverride<IPageDialogService>(new PageDialogService(page)));
    }
}
