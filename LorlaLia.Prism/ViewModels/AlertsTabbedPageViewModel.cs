/*
 * Gives the tabbed alerts page its title and keeps the navigation and API services supplied by the
 * container.
 */
using LorlaLia.Common.Services;
using LorlaLia.Prism.Helpers;
using Prism.Navigation;

namespace LorlaLia.Prism.ViewModels
{
    public class AlertsTabbedPageViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;

        public AlertsTabbedPageViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService) {
            _navigationService = navigationService;
            _apiService = apiService;
            Title = AppLanguages.TitleAlertsTabbedPage;
        }
    }
}
