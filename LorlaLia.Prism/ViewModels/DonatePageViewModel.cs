/*
 * Opens a fixed external donation page when DonateCommand runs, using
 * BrowserLaunchMode.SystemPreferred, which shows an in-app browser where the platform offers one
 * and the system browser otherwise.
 */
using LorlaLia.Prism.Helpers;
using Prism.Commands;
using Prism.Navigation;
using System;
using Xamarin.Essentials;

namespace LorlaLia.Prism.ViewModels
{
    public class DonatePageViewModel : ViewModelBase
    {
        private readonly INavigationService _navigationService;
        private DelegateCommand _donateCommand;
        public DonatePageViewModel(INavigationService navigationService) : base(navigationService) {

            _navigationService = navigationService;
            Title = AppLanguages.TitleDonatePage;
        }

        public DelegateCommand DonateCommand => _donateCommand ?? (_donateCommand = new DelegateCommand(DonateAsync));

        private async void DonateAsync()
        {
            await Browser.OpenAsync("https://www.paypal.com/cgi-bin/webscr?cmd=_s-xclick&hosted_button_id=YOUR_BUTTON_ID&source=url", BrowserLaunchMode.SystemPreferred);
        }
    }
}
