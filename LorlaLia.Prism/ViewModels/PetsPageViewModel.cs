/*
 * Builds the owner's pet rows from the owner JSON in Settings.Owner and acts as the shared point
 * other view models call to resync after changing something on the server. UpdateOwnerAsync
 * fetches the owner by e-mail, writes it back to Settings.Owner and rebuilds Pets; pull-to-refresh
 * and the pet, photo and alert pages all go through it. The remaining public tasks hand the token
 * and server address to the shared helper, which refreshes the user tag, lookup data and map pins
 * kept in settings.
 */
using Newtonsoft.Json;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Prism.Commands;
using Prism.Navigation;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace LorlaLia.Prism.ViewModels
{
    /// <summary>
    /// The owner's pets, read from Settings.Owner. The static instance lets other view models
    /// refresh the stored owner and the shared lists after they change something.
    /// </summary>
    public class PetsPageViewModel : ProcessingViewModel
    {
        private static PetsPageViewModel _instance;
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;
        private readonly ISharedHelper _sharedHelper;
        private ObservableCollection<PetItemViewModel> _pets;
        private bool _isRefreshing;
        private DelegateCommand _addPetCommand;
        private DelegateCommand _refreshPetsCommand;
        private DelegateCommand _otherPetAlertCommand;

        public PetsPageViewModel(INavigationService navigationService, IApiService apiService, ISharedHelper sharedHelper) : base(navigationService, apiService)
        {
            // Each new instance replaces the static one, so GetInstance returns the most recently
            // built pets page view model, or null if none has been built yet.
            _instance = this;
            _navigationService = navigationService;
            _apiService = apiService;
            _sharedHelper = sharedHelper;
            Title = AppLanguages.MenuMyPets;
            LoadPets();
        }

        public static PetsPageViewModel GetInstance()
        {
            return _instance;
        }

        #region Properties

        public ObservableCollection<PetItemViewModel> Pets
        {
            get => _pets;
            set => SetProperty(ref _pets, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public bool ShowPets => Pets.Any();

        public bool ShowNoPets => !Pets.Any();

        #endregion

        #region Commands

        public DelegateCommand AddPetCommand => _addPetCommand ?? (_addPetCommand = new DelegateCommand(AddPetAsync));
        public DelegateCommand RefreshPetsCommand => _refreshPetsCommand ?? (_refreshPetsCommand = new DelegateCommand(RefreshPetsAsync));
        public DelegateCommand OtherPetAlertCommand => _otherPetAlertCommand ?? (_otherPetAlertCommand = new DelegateCommand(OtherPetAlertAsync));

        #endregion

        #region Methods

        private void LoadPets()
        {
            var owner = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
            // Each pet is copied field by field into a row that also holds the navigation service,
            // and Pets is replaced as a whole so its change notification rebinds the list.
            Pets = new ObservableCollection<PetItemViewModel>(owner.Pets.Select(p => new PetItemViewModel(_navigationService)
            {
                Id = p.Id,
                Name = p.Name,
                ImageUrl = p.ImageUrl,
                PetType = p.PetType,
                PetGender = p.PetGender,
                Breed = p.Breed,
                Born = p.Born,
                Comment = p.Comment,
                StatusId = p.StatusId,
                Images = p.Images,
                Alerts = p.Alerts
            }));
            // ShowPets and ShowNoPets have no backing fields and are computed from Pets, so their
            // change is raised by hand after each reload.
            RaisePropertyChanged(nameof(ShowPets));
            RaisePropertyChanged(nameof(ShowNoPets));
        }

        private async void AddPetAsync()
        {
            // An empty Settings.Pet makes the edit page add a new pet.
            Settings.Pet = null;
            await _navigationService.NavigateAsync("EditPetPage");
        }

        private async void RefreshPetsAsync()
        {
            // The refresh indicator is cleared once the fetch completes, whether or not it
            // succeeded, since UpdateOwnerAsync reports failure only by leaving the stored owner
            // unchanged.
            IsRefreshing = true;
            await UpdateOwnerAsync();
            IsRefreshing = false;
        }

        private async void OtherPetAlertAsync()
        {
            await _navigationService.NavigateAsync("OtherPetAlertPage");
        }

        /// <summary>
        /// Reads the owner again from the server into Settings.Owner and reloads the pets. On
        /// failure the stored owner stays as it was.
        /// </summary>
        public async Task UpdateOwnerAsync()
        {
            string url = "https://api.lostpets.example";
            var token = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);
            var owner = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
            // The owner is looked up by the e-mail of the owner already stored, so Settings.Owner
            // and Settings.Token must hold a signed-in owner before this runs.
            var response = await _apiService.GetOwnerByEmailAsync(url, "/api/Owners/GetOwnerByEmail", "bearer", token.Token, owner.Email);
            if (response.IsSuccess)
            {
                Settings.Owner = JsonConvert.SerializeObject(response.Result);
                LoadPets();
            }
        }

        public async Task UpdateUserTagAsync()
        {
            // This task and the next read only the bearer token from Settings.Token and pass it
            // with the server address to ISharedHelper, which does the work; neither touches this
            // view model's state.
            var token = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);
            await _sharedHelper.UpdateUserTagInBackendAsync("https://api.lostpets.example", token.Token);
        }

        public async Task UpdateCombosDataAsync()
        {
            var token = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);
            await _sharedHelper.SetCombosDataInSettingsAsync("https://api.lostpets.example", token.Token);
        }

        public async Task UpdateMapPinAlertsAsync()
        {
            // Unlike the two tasks above, this one sends no token.
            await _sharedHelper.SetMapPinAlertsInSettingsAsync("https://api.lostpets.example");
        }

        #endregion
    }
}
