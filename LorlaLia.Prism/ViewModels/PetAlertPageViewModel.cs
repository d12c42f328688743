/*
 * Reads the pet from Settings.Pet once, in the constructor. On send it checks the connection,
 * takes a position and posts a PetAlertRequest with the bearer token. On success it refreshes the
 * owner and the map pins through PetsPageViewModel's shared instance, shows the server's message
 * and goes back. The location and post failures turn the busy indicator off before showing their
 * errors.
 */
using LorlaLia.Common.Const;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Xamarin.Forms;

namespace LorlaLia.Prism.ViewModels
{
    /// <summary>
    /// Reports the pet in Settings.Pet as lost at the device's position.
    /// </summary>
    public class PetAlertPageViewModel : ProcessingViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;
        private readonly IGeolocatorService _geolocatorService;
        private readonly PetResponse _pet;
        private DelegateCommand _sendAlertCommand;

        public PetAlertPageViewModel(INavigationService navigationService, IApiService apiService, IGeolocatorService geolocatorService) : base(navigationService, apiService)
        {
            _navigationService = navigationService;
            _apiService = apiService;
            _geolocatorService = geolocatorService;
            // Settings.Pet must hold a pet's JSON before this page is created; a later change
            // there is not seen by this instance.
            _pet = JsonConvert.DeserializeObject<PetResponse>(Settings.Pet);
            Title = AppLanguages.TitlePetAlertPage;
            // The string converts implicitly to an ImageSource through the Xamarin.Forms
            // conversion operator.
            ImageSource = _pet.ImageUrl;
        }

        public ImageSource ImageSource { get; set; }

        public string Comments { get; set; }

        public DelegateCommand SendAlertCommand => _sendAlertCommand ?? (_sendAlertCommand = new DelegateCommand(SendAlertAsync));

        private async void SendAlertAsync()
        {
            Processing(true);
            var url = "https://api.lostpets.example";
            if (!await CheckConnection(url))
            {
                return;
            }

            // As for other pets' alerts, a zero latitude or longitude means there is no fix.
            await _geolocatorService.GetLocationAsync();
            if (_geolocatorService.Latitude == 0 || _geolocatorService.Longitude == 0)
            {
                Processing(false);
                await ShowErrorMessage(MessagesConst.LatLongNotFound);
                return;
            }

            // Settings.Token holds TokenResponse JSON; only its Token string is sent, under the
            // bearer scheme.
            var token = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);
            var request = new PetAlertRequest
            {
                PetId = _pet.Id,
                Comments = Comments,
                Latitude = _geolocatorService.Latitude,
                Longitude = _geolocatorService.Longitude
            };
            var response = await _apiService.PostAsync(url, "/api/PetAlerts/CreatePetAlert", request, "bearer", token.Token);
            if (!response.IsSuccess)
            {
                Processing(false);
                await ShowErrorMessage(response.Message);
                return;
            }

            // Both refreshes run, in this order, before the busy indicator goes off and the
            // message is shown.
            await PetsPageViewModel.GetInstance().UpdateOwnerAsync();
            await PetsPageViewModel.GetInstance().UpdateMapPinAlertsAsync();
            Processing(false);
            // Shows the server's own message from its Response, as unwrapped by
            // SendForResponseAsync.
            await ShowInfoMessage(response.Message);
            await _navigationService.GoBackAsync();
        }
    }
}
