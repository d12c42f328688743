/*
 * Shows the images of the pet stored in Settings.Pet as PetImageItemViewModel items and exposes
 * whether more may be added, up to ValuesConst.MaxPetImages. The add command only navigates to
 * PetImagePage. The static instance lets other view models reach the most recently built page
 * model and call LoadPetImages again after the album changes.
 */
using LorlaLia.Common.Const;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace LorlaLia.Prism.ViewModels
{
    public class PetAlbumPageViewModel : ProcessingViewModel
    {
        /// <summary>
        /// Overwritten by each construction. GetInstance returns null until the first one is built.
        /// </summary>
        private static PetAlbumPageViewModel _instance;
        readonly INavigationService _navigationService;
        readonly IApiService _apiService;
        private MediaFile _file;
        private ObservableCollection<PetImageItemViewModel> _petImages;
        private bool _canAddMoreImages;
        private DelegateCommand _addImageCommand;
        public PetAlbumPageViewModel(
            INavigationService navigationService,
            IApiService apiService) : base(navigationService, apiService)
        {
            _instance = this;
            _navigationService = navigationService;
            _apiService = apiService;
            Title = AppLanguages.TitlePetAlbumPage;
            LoadPetImages();
        }

        public bool CanAddMoreImages
        {
            get => _canAddMoreImages;
            set => SetProperty(ref _canAddMoreImages, value);
        }

        public static PetAlbumPageViewModel GetInstance()
        {
            return _instance;
        }
        #region Properties

        public ObservableCollection<PetImageItemViewModel> PetImages
        {
            get => _petImages;
            set => SetProperty(ref _petImages, value);
        }

      
        #endregion

        #region Commands
        public DelegateCommand AddImageCommand => _addImageCommand ?? (_addImageCommand = new DelegateCommand(AddImageAsync));

        #endregion

        #region Methods

        /// <summary>
        /// Public so the album can be rebuilt from Settings.Pet. It replaces the whole collection
        /// and recomputes CanAddMoreImages.
        /// </summary>
        public void LoadPetImages()
        {
            PetResponse pet = JsonConvert.DeserializeObject<PetResponse>(Settings.Pet);
            PetImages = new ObservableCollection<PetImageItemViewModel>(pet.Images.Select(pi => new PetImageItemViewModel(_apiService)
            {
                Id = pi.Id,
                ImageUrl = pi.ImageUrl
            }));
            // With a limit of N, a pet holding N − 1 images can still add one more, and a pet
            // holding N images cannot.
            CanAddMoreImages = pet.Images.Count() < ValuesConst.MaxPetImages;
        }

        private async void AddImageAsync()
        {
            await _navigationService.NavigateAsync("PetImagePage");
        }

        #endregion
    }
}
