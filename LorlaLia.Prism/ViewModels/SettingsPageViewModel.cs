/*
 * Edits the notification settings of the owner read from Settings.Owner, checks the alert range
 * locally, sends Owner.Settings to the server and stores the owner it returns. Changes made
 * through Owner are what gets sent, and only a successful save rewrites Settings.Owner.
 */
using LorlaLia.Common.Const;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using System.Threading.Tasks;

namespace LorlaLia.Prism.ViewModels
{
    /// <summary>
    /// The owner's contact and notification settings, saved on the server and in Settings.Owner.
    /// </summary>
    public class SettingsPageViewModel : ProcessingViewModel
    {
        private readonly IApiService _apiService;
        private DelegateCommand _saveCommand;

        public SettingsPageViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService, apiService)
        {
            _apiService = apiService;
            Title = AppLanguages.TitleSettingsPage;
            Owner = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
        }

        public OwnerResponse Owner { get; set; }

        public DelegateCommand SaveCommand => _saveCommand ?? (_saveCommand = new DelegateCommand(SaveAsync));

        private async void SaveAsync()
        {
            // Validation runs before the busy flag and the connection check, so invalid input
            // costs no network call.
            if (!await ValidateDataAsync())
            {
                return;
            }

            Processing(true);
            var url = "https://api.lostpets.example";
            if (!await CheckConnection(url))
            {
                return;
            }

            var token = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);
            var response = await _apiService.UpdateOwnerAsync(url, "/api/Owners/UpdateSettings", Owner.Settings, "bearer", token.Token);
            Processing(false);
            if (!response.IsSuccess)
            {
                await ShowErrorMessage(response.Message);
                return;
            }

            // The owner returned by the server replaces the stored one, so the next reader of
            // Settings.Owner, such as the pets list on reload, gets the saved settings.
            Settings.Owner = JsonConvert.SerializeObject(response.Result);
            await ShowInfoMessage(MessagesConst.SettingsSavedSuccessful);
        }

        private async Task<bool> ValidateDataAsync()
        {
            // A range is needed only when range alerts are on: ReceiveAlertsInRange true with 0 km
            // is refused, while false with 0 km passes.
            if (Owner.Settings.ReceiveAlertsInRange && Owner.Settings.ReceiveAlertsRangeKm <= 0)
            {
                await ShowErrorMessage(MessagesConst.EnterReceiveAlertsRange);
                return false;
            }

            // The maximum is checked even when range alerts are off, so a stored value above
            // ValuesConst.MaxKms blocks saving until it is lowered.
            if (Owner.Settings.ReceiveAlertsRangeKm > ValuesConst.MaxKms)
            {
                await ShowErrorMessage(MessagesConst.MaxReceiveAlertsRange);
                return false;
            }

            return true;
        }
    }
}
