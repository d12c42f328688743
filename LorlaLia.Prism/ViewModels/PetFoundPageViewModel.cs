/*
 * Marks the pet stored in Settings.Pet as found by posting its id and the typed comments to the
 * server with the bearer token from Settings.Token. On success it refreshes the owner and the map
 * pin alerts through the shared pets list view model, then shows the server's message and goes
 * back. On failure it shows the error and stays on the page.
 */
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;

namespace LorlaLia.Prism.ViewModels
{
    /// <summary>
    /// Solves the open alert of the pet in Settings.Pet, which becomes active again.
    /// </summary>
    public class PetFoundPageViewModel : ProcessingViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;
        private DelegateCommand _petFoundCommand;

        public PetFoundPageViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService, apiService)
        {
            _navigationService = navigationService;
            _apiService = apiService;
            Title = AppLanguages.TitlePetFoundPage;
        }

        public string Comments { get; set; }

        public DelegateCommand PetFoundCommand => _petFoundCommand ?? (_petFoundCommand = new DelegateCommand(PetFoundAsync));

        private async void PetFoundAsync()
        {
            Processing(true);
            var url = "https://api.lostpets.example";
            if (!await CheckConnection(url))
            {
                return;
            }

            var token = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);
            var pet = JsonConvert.DeserializeObject<PetResponse>(Settings.Pet);
            var request = new PetFoundRequest { PetId = pet.Id, Comments = Comments };
            var response = await _apiService.PostAsync(url, "/api/PetAlerts/PetFound", request, "bearer", token.Token);
            if (!response.IsSuccess)
            {
                Processing(false);
                await ShowErrorMessage(response.Message);
                return;
            }

            // Both refreshes use the static pets list instance, which exists only once the pets
            // page has been built; the owner is read again so the list and Settings.Owner carry
            // the pet's new status.
            await PetsPageViewModel.GetInstance().UpdateOwnerAsync();
            await PetsPageViewModel.GetInstance().UpdateMapPinAlertsAsync();
            Processing(false);
            await ShowInfoMessage(response.Message);
            await _navigationService.GoBackAsync();
        }
    }
}
