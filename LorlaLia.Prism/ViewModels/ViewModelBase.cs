using Prism.Mvvm;
using Prism.Navigation;

namespace LorlaLia.Prism.ViewModels
{
    /// <summary>
    /// Base of every view model: the page title, the navigation service, and the call made when
    /// the page is navigated to.
    /// </summary>
    public class ViewModelBase : BindableBase, INavigatedAware
    {
        private string _title;

        public ViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        protected INavigationService NavigationService { get; private set; }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }
    }
}
