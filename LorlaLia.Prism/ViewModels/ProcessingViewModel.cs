/*
 * Gives form view models a shared busy state and the alert helpers they use around server calls.
 * Processing sets IsRunning and IsEnabled together, so a spinner binding and input bindings stay
 * opposite whenever they change through it. A subclass calls Processing(true), then
 * CheckConnection, then the server call, then Processing(false). When the connection fails,
 * CheckConnection already clears the busy state and shows the alert, so the caller only has to
 * return.
 */
using LorlaLia.Common.Services;
using LorlaLia.Prism.Helpers;
using Prism.Navigation;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LorlaLia.Prism.ViewModels
{
    public class ProcessingViewModel : ViewModelBase
    {
        // Variables *
        //############
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;

        private bool _isRunning;
        private bool _isEnabled;

        // Constructors *
        //###############
        public ProcessingViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService)
        {
            _navigationService = navigationService;
            _apiService = apiService;

            Processing(false);
        }

        // Properties *
        //#############
        public bool IsRunning
        {
            get => _isRunning;
            set => SetProperty(ref _isRunning, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        // Methods *
        //##########
        public void Processing(bool value)
        {
            // For example, Processing(true) gives IsRunning true and IsEnabled false; the
            // constructor calls Processing(false) so a new page starts idle and enabled.
            IsRunning = value;
            IsEnabled = !value;
        }

        public async Task<bool> CheckConnection(string url)
        {
            var connection = await _apiService.CheckConnection(url);
            if (!connection)
            {
                Processing(false);
                await Application.Current.MainPage.DisplayAlert(AppLanguages.Error, AppLanguages.InternetConnectionError, AppLanguages.Accept);
            }

            return connection;
        }

        /// <summary>
        /// The next two helpers fix the title to the localized Error or Info text and the button to
        /// Accept; this one leaves all three texts to the caller.
        /// </summary>
        public async Task ShowMessage(string title, string message, string button)
        {
            await Application.Current.MainPage.DisplayAlert(title, message, button);
        }

        public async Task ShowErrorMessage(string message)
        {
            await Application.Current.MainPage.DisplayAlert(AppLanguages.Error, message, AppLanguages.Accept);
        }

        public async Task ShowInfoMessage(string message)
        {
            await Application.Current.MainPage.DisplayAlert(AppLanguages.Info, message, AppLanguages.Accept);
        }
    }
}
