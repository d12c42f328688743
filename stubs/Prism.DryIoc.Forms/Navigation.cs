// Stand-in for Prism.Navigation: navigation by page name over real Xamarin.Forms navigation. A path
// that starts with "/" replaces Application.MainPage with the chain it names; a bare name pushes
// onto the current NavigationPage. The target's view model gets OnNavigatedTo.
using Prism.Ioc;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationParameters
    {
        bool ContainsKey(string key);

        T GetValue<T>(string key);
    }

    public class NavigationParameters : Dictionary<string, object>, INavigationParameters
    {
        /// <summary>
        /// A missing key throws KeyNotFoundException and a value of another type fails the cast,
        /// while Prism gives default and converts.
        /// </summary>
        public T GetValue<T>(string key) => (T)this[key];
    }

    public interface INavigatedAware
    {
        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface INavigationService
    {
        Task NavigateAsync(string name);

        Task NavigateAsync(string name, INavigationParameters parameters);

        Task GoBackAsync();

        Task GoBackToRootAsync();
    }

    public class PageNavigationService : INavigationService
    {
        private readonly IContainerRegistry _container;

        public PageNavigationService(IContainerRegistry container)
        {
            _container = container;
        }

        public Task NavigateAsync(string name) => NavigateAsync(name, new NavigationParameters());

        public async Task NavigateAsync(string name, INavigationParameters parameters)
        {
            // Every page in the path is built, but only the last one's view model hears of the
            // navigation here; Prism informs each page.
            List<Page> pages = name.Split('/').Where(n => n.Length > 0)
                .Select(n => (Page)_container.Resolve(_container.GetNavigationType(n))).ToList();
            if (name.StartsWith("/"))
            {
                Page root = pages[0];
                NavigationPage navigationPage = null;
                Page parent = root;
                foreach (Page page in pages.Skip(1))
                {
                    if (navigationPage != null)
                    {
                        await navigationPage.PushAsync(page, false);
                    }
                    else if (parent is MasterDetailPage masterDetailPage)
                    {
                        masterDetailPage.Detail = page;
                    }
                    else if (parent is NavigationPage emptyNavigationPage)
                    {
                        await emptyNavigationPage.PushAsync(page, false);
                        navigationPage = emptyNavigationPage;
                    }
                    parent = page;
                }
                Application.Current.MainPage = root;
            }
            else
            {
                foreach (Page page in pages)
                {
                    await CurrentNavigationPage().PushAsync(page, false);
                }
            }
            (pages.Last().BindingContext as INavigatedAware)?.OnNavigatedTo(parameters);
        }

        /// <summary>
        /// The page returned to gets no OnNavigatedTo here, while Prism calls it.
        /// </summary>
        public Task GoBackAsync() => CurrentNavigationPage().PopAsync(false);

        public Task GoBackToRootAsync() => CurrentNavigationPage().PopToRootAsync(false);

        private static NavigationPage CurrentNavigationPage()
        {
            Page page = Application.Current.MainPage;
            return (page as MasterDetailPage)?.Detail as NavigationPage ?? (NavigationPage)page;
        }
    }
}
