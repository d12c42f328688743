/*
 * Shows one pet, read from the serialized copy in Settings.Pet, and lets the user delete it. The
 * constructor reads that copy once, so Settings.Pet must hold a pet before the page is built; the
 * title falls back to an empty string when the pet has no name. Deleting stops at the first
 * refusal: the user's confirmation, then the connection check inherited from ProcessingViewModel,
 * then the server call. Only after success does it refresh the pets page's owner data and return
 * to the pets list.
 */
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Prism.Commands;
using Prism.Navigation;
using Newtonsoft.Json;
using Xamarin.Forms;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;

namespace LorlaLia.Prism.ViewModels
{
    public class PetTabbedPageViewModel : ProcessingViewModel
    {
        // Variables *
        //############
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;

        private PetResponse _pet;

        private DelegateCommand _deletePetCommand;
        // Constructors *
        //###############
        public PetTabbedPageViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService, apiService)
        {
            _navigationService = navigationService;
            _apiService = apiService;

            // Deserialization happens only here, so later changes to Settings.Pet are not seen by
            // this instance.
            Pet = JsonConvert.DeserializeObject<PetResponse>(Settings.Pet);
            Title = Pet.Name ?? "";

            Processing(false);
        }

        // Properties *
        //#############
        public PetResponse Pet
        {
            get => _pet;
            set => SetProperty(ref _pet, value);
        }

        // Commands *
        //###########        
        public DelegateCommand DeletePetCommand => _deletePetCommand ?? (_deletePetCommand = new DelegateCommand(DeletePetAsync));

        // Methods *
        //##########
        private async void DeletePetAsync()
        {
            bool answer = await Application.Current.MainPage.DisplayAlert(AppLanguages.Confirm,AppLanguages.QuestionToDeletePet, AppLanguages.Yes, AppLanguages.No);
            if(!answer)
            {
                return;
            }

            // The busy state starts only after the user confirms, so a No answer leaves the page
            // enabled; when the connection check fails, CheckConnection itself clears the busy
            // state before the return below.
            Processing(true);
            string url = "https://api.lostpets.example";

            bool connection = await CheckConnection(url);
            if (!connection)
            {
                return;
            }

            var tokenResult = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);

            var response = await _apiService.DeleteAsync(url, $"/api/Pets/DeletePet/{Pet.Id}", "bearer", tokenResult.Token);

            if (!response.IsSuccess)
            {
                Processing(false);
                await ShowErrorMessage(response.Message);
                return;
            }

            // The pets page view model is reached through its static GetInstance, and its
            // UpdateOwnerAsync is awaited before the absolute navigation below rebuilds the stack
            // onto the pets page.
            var petsPageViewModel = PetsPageViewModel.GetInstance();
            await petsPageViewModel.UpdateOwnerAsync();

            Processing(false);
            await ShowInfoMessage(AppLanguages.PetDeleted);
            await _navigationService.NavigateAsync("/LorlaLiaMasterDetailPage/NavigationPage/PetsPage");
        }
    }
}
