/*
 * Shows the owner's public comments from the owner copy cached in Settings.Owner, and can refresh
 * that cache from the server. Each constructed instance stores itself in a static field, so
 * GetInstance returns the most recently built one, or null before any is built. LoadPublicComments
 * rebuilds the collection from Settings and then raises changes for the two visibility flags,
 * which are computed and have no backing fields. UpdateOwnerAsync fetches the owner by the stored
 * email and, only on success, rewrites Settings.Owner and reloads the list. A failed response
 * leaves the current list as it is and shows no message.
 */
using Newtonsoft.Json;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace LorlaLia.Prism.ViewModels
{
    public class PublicCommentsPageViewModel : ViewModelBase
    {
        // Variables *
        //############
        private static PublicCommentsPageViewModel _instance;
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;

        private bool _isRefreshing;

        private ObservableCollection<PublicCommentResponse> _publicComments;

        private DelegateCommand _addPublicCommentCommand;
        private DelegateCommand _refreshPublicCommentsCommand;

        // Constructors *
        //###############
        public PublicCommentsPageViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService)
        {
            _instance = this;
            _navigationService = navigationService;
            _apiService = apiService;

            Title = AppLanguages.TitlePublicCommentsPage;

            LoadPublicComments();
        }

        // Methods *
        //##########
        public static PublicCommentsPageViewModel GetInstance()
        {
            return _instance;
        }

        // Properties *
        //#############
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public ObservableCollection<PublicCommentResponse> PublicComments
        {
            get => _publicComments;
            set => SetProperty(ref _publicComments, value);
        }

        public bool ShowPublicComments
        {
            get => PublicComments.Any();
        }

        public bool ShowNoPublicComments
        {
            get => !PublicComments.Any();
        }

        // Commands *
        //###########
        public DelegateCommand AddPublicCommentCommand => _addPublicCommentCommand ?? (_addPublicCommentCommand = new DelegateCommand(AddPublicCommentAsync));

        public DelegateCommand RefreshPublicCommentsCommand => _refreshPublicCommentsCommand ?? (_refreshPublicCommentsCommand = new DelegateCommand(RefreshPublicCommentsAsync));        

        // Methods *
        //##########
        public void LoadPublicComments()
        {
            var owner = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
            // A new collection replaces the old one rather than being edited in place.
            // PublicComments must be non-null before either flag is read, and the constructor
            // loads it first for that reason.
            PublicComments = new ObservableCollection<PublicCommentResponse>(owner.PublicComments);
            RaisePropertyChanged(nameof(ShowPublicComments));
            RaisePropertyChanged(nameof(ShowNoPublicComments));
        }

        private async void AddPublicCommentAsync()
        {
            // The stored pet is cleared before the add page opens, so that page finds no pet in
            // Settings.Pet.
            Settings.Pet = null;
            await _navigationService.NavigateAsync("AddPublicCommentPage");
        }

        private async void RefreshPublicCommentsAsync()
        {
            // IsRefreshing stays true for the whole server round trip. It is also reset after an
            // unsuccessful response, because UpdateOwnerAsync then just skips the reload.
            IsRefreshing = true;
            await UpdateOwnerAsync();
            IsRefreshing = false;
        }

        public async Task UpdateOwnerAsync()
        {
            string url = "https://api.lostpets.example";
            var tokenResult = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);
            var ownerResult = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
            var response = await _apiService.GetOwnerByEmailAsync(url, "/api/Owners/GetOwnerByEmail", "bearer", tokenResult.Token, ownerResult.Email);

            if (response.IsSuccess)
            {                
                Settings.Owner = JsonConvert.SerializeObject(response.Result);
                LoadPublicComments();
            }
        }
    }
}
