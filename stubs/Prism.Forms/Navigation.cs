// Part of the stand-in for Prism.Forms: page navigation by name and URI on Xamarin.Forms pages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Prism.Ioc;
using Xamarin.Forms;

#pragma warning disable CS0618 // MasterDetailPage is obsolete in Xamarin.Forms 5, and the app uses it.

namespace Prism.Navigation
{
    /// <summary>
    /// Only navigation by a string name and going back are offered here, while Prism's
    /// INavigationService also takes a Uri.
    /// </summary>
    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters);
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated);
        Task<INavigationResult> GoBackAsync();
        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
    }

    public interface INavigationResult
    {
        bool Success { get; }
        Exception Exception { get; }
    }

    public interface INavigationParameters
    {
        void Add(string key, object value);
        bool ContainsKey(string key);
        /// <summary>The value of the key, null when there is none.</summary>
        object this[string key] { get; }
    }

    public class NavigationParameters : INavigationParameters
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key, unlike Prism's
        /// NavigationParameters, which keeps a list of entries and accepts the same key more than
        /// once.
        /// </summary>
        public void Add(string key, object value) => _values.Add(key, value);
        public bool ContainsKey(string key) => _values.ContainsKey(key);
        public object this[string key] => _values.TryGetValue(key, out var value) ? value : null;
    }

    public interface INavigationAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);
        void OnNavigatedTo(INavigationParameters parameters);
    }

    class NavigationResult : INavigationResult
    {
        public bool Success { get; set; }
        public Exception Exception { get; set; }
    }

    /// <summary>A navigation service bound to one page (or, for the application's, to none).</summary>
    class PageNavigationService : INavigationService
    {
        readonly UnityContainerExtension _container;
        readonly Page _page;

        public PageNavigationService(UnityContainerExtension container, Page page)
        {
            _container = container;
            _page = page;
        }

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null, null, true);

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters) => NavigateAsync(name, parameters, null, true);

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation, bool animated) =>
            Run(name, () => Navigate(name, parameters ?? new NavigationParameters(), useModalNavigation, animated));

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null);

        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters) =>
            Run("GoBack", () => GoBack(parameters ?? new NavigationParameters()));

        /// <summary>
        /// Like Prism, a failed navigation gives a result with Success false and the exception
        /// instead of throwing, but this stub also writes the innermost exception's type, message
        /// and stack trace to standard error, which Prism does not do.
        /// </summary>
        static async Task<INavigationResult> Run(string target, Func<Task<bool>> navigation)
        {
            try
            {
                return new NavigationResult { Success = await navigation() };
            }
            catch (Exception exception)
            {
                var inner = exception;
                while (inner.InnerException != null)
                    inner = inner.InnerException;
                Console.Error.WriteLine($"Navigation to '{target}' failed: {inner.GetType().Name}: {inner.Message}{Environment.NewLine}{inner.StackTrace}");
                return new NavigationResult { Success = false, Exception = exception };
            }
        }

        static Application App => Application.Current ?? throw new InvalidOperationException("There is no Application.");

        static IReadOnlyList<Page> ModalStack => App.MainPage?.Navigation.ModalStack ?? (IReadOnlyList<Page>)new Page[0];

        internal async Task<bool> Navigate(string name, INavigationParameters parameters, bool? useModal, bool animated)
        {
            var segments = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
            if (segments.Count == 0)
                throw new ArgumentException("The navigation name is empty.", nameof(name));
            var (page, next) = await CreateSegment(segments, 0);
            var app = App;

            if (name.TrimStart().StartsWith("/") || (_page == null && app.MainPage == null))
            {
                // Absolute: the chain replaces the main page and whatever modal pages were open over it.
                var left = ModalStack.LastOrDefault() ?? app.MainPage;
                while (ModalStack.Count > 0)
                    await app.MainPage.Navigation.PopModalAsync(false);
                app.MainPage = page;
                Notify(left, page, parameters);
            }
            else
            {
                var source = _page ?? VisiblePage();
                var masterDetail = MasterDetailOf(source);
                var navigationPage = NavigationPageOf(source);
                if (masterDetail != null)
                {
                    var left = masterDetail.Detail;
                    masterDetail.Detail = page;
                    masterDetail.IsPresented = false;
                    Notify(left, page, parameters);
                }
                else if (useModal != true && navigationPage != null && !(page is NavigationPage) && !(page is MasterDetailPage))
                {
                    var left = navigationPage.CurrentPage;
                    await navigationPage.PushAsync(page, animated);
                    Notify(left, page, parameters);
                }
                else
                {
                    await app.MainPage.Navigation.PushModalAsync(page, animated);
                    Notify(source, page, parameters);
                }
            }

            // Segments left after a plain page go on from the page now shown.
            if (next < segments.Count)
            {
                var service = (PageNavigationService)Xaml.Navigation.GetNavigationService(Leaf(page));
                return await service.Navigate(string.Join("/", segments.Skip(next)), parameters, useModal, animated);
            }
            return true;
        }

        /// <summary>Creates the page of segments[index]. A NavigationPage takes the following segments (its root, then pages
        /// pushed onto it); a MasterDetailPage takes the following ones as its Detail. Returns the index of the first segment left.</summary>
        async Task<(Page Page, int Next)> CreateSegment(IList<string> segments, int index)
        {
            var page = _container.CreatePage(segments[index++]);
            if (page is NavigationPage navigationPage)
            {
                while (index < segments.Count)
                {
                    var (child, next) = await CreateSegment(segments, index);
                    await navigationPage.PushAsync(child, false);
                    index = next;
                }
            }
            else if (page is MasterDetailPage masterDetail && index < segments.Count)
            {
                var (detail, next) = await CreateSegment(segments, index);
                masterDetail.Detail = detail;
                index = next;
            }
            return (page, index);
        }

        async Task<bool> GoBack(INavigationParameters parameters)
        {
            var page = _page ?? VisiblePage();
            if (page == null)
                return false;
            var navigationPage = NavigationPageOf(page);
            if (navigationPage != null && navigationPage.Navigation.NavigationStack.Count > 1)
            {
                var left = navigationPage.CurrentPage;
                await navigationPage.PopAsync();
                Notify(left, navigationPage.CurrentPage, parameters);
                return true;
            }
            var root = page;
            while (root.Parent is Page parent)
                root = parent;
            if (!ModalStack.Contains(root))
                return false;
            var popped = await App.MainPage.Navigation.PopModalAsync();
            Notify(popped, ModalStack.LastOrDefault() ?? App.MainPage, parameters);
            return true;
        }

        /// <summary>The page the user sees: the top modal page or the main page, followed down through container pages.</summary>
        internal static Page VisiblePage() => Leaf(ModalStack.LastOrDefault() ?? App.MainPage);

        static Page Leaf(Page page)
        {
            switch (page)
            {
                case NavigationPage navigationPage when navigationPage.CurrentPage != null: return Leaf(navigationPage.CurrentPage);
                case MasterDetailPage masterDetail when masterDetail.Detail != null: return Leaf(masterDetail.Detail);
                case TabbedPage tabbed when tabbed.CurrentPage != null: return Leaf(tabbed.CurrentPage);
                default: return page;
            }
        }

        /// <summary>The master-detail page when the page is one, or is (inside) its Master.</summary>
        static MasterDetailPage MasterDetailOf(Page page)
        {
            if (page is MasterDetailPage self)
                return self;
            for (Element element = page; element is Page; element = element.Parent)
                if (element.Parent is MasterDetailPage masterDetail && masterDetail.Master == element)
                    return masterDetail;
            return null;
        }

        /// <summary>The nearest NavigationPage holding the page (or the page itself), not looking past a MasterDetailPage.</summary>
        static NavigationPage NavigationPageOf(Page page)
        {
            for (Element element = page; element is Page && !(element is MasterDetailPage); element = element.Parent)
                if (element is NavigationPage navigationPage)
                    return navigationPage;
            return null;
        }

        /// <summary>OnNavigatedFrom on the view models of the page left, OnNavigatedTo on those of the page entered
        /// (a container page's own and its visible child's, each once).</summary>
        static void Notify(Page from, Page to, INavigationParameters parameters)
        {
            foreach (var aware in ViewModels(from).OfType<INavigationAware>())
                aware.OnNavigatedFrom(parameters);
            foreach (var aware in ViewModels(to).OfType<INavigationAware>())
                aware.OnNavigatedTo(parameters);
        }

        static IEnumerable<object> ViewModels(Page page)
        {
            var viewModels = new List<object>();
            while (page != null)
            {
                // A BindingContext inherited from the parent (a NavigationPage in a master-detail page, a tab) is not the page's own.
                if (page.BindingContext != null && page.BindingContext != page.Parent?.BindingContext && !viewModels.Contains(page.BindingContext))
                    viewModels.Add(page.BindingContext);
                page = page is NavigationPage navigationPage ? navigationPage.CurrentPage
                    : page is MasterDetailPage masterDetail ? masterDetail.Detail
                    : page is TabbedPage tabbed ? tabbed.CurrentPage
                    : null;
            }
            return viewModels;
        }
    }
}

namespace Prism.Navigation.Xaml
{
    /// <summary>The navigation service of a page (the phone host's back key uses it as a platform's back button does).</summary>
    public static class Navigation
    {
        static readonly ConditionalWeakTable<Page, INavigationService> Services = new ConditionalWeakTable<Page, INavigationService>();

        public static INavigationService GetNavigationService(Page page)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            var container = UnityContainerExtension.Current ?? throw new InvalidOperationException("No PrismApplication has been created.");
            return Services.GetValue(page, p => new PageNavigationService(container, p));
        }
    }
}
