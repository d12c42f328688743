/*
 * Lets the user choose a photo from the camera or gallery, crop it square, preview it and upload
 * it as a new image of the pet stored in Settings.Pet. ChangeImageAsync fills _file and
 * ImageSource and turns on EnableButton; AddImageAsync reads _file, so upload relies on a photo
 * having been chosen first. A successful upload refreshes the owner, the stored pet and the album
 * through their shared instances before going back.
 */
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using System.IO;
using Xamarians.CropImage;
using Xamarin.Forms;

namespace LorlaLia.Prism.ViewModels
{
    /// <summary>
    /// Adds one photo to the album of the pet in Settings.Pet.
    /// </summary>
    public class PetImagePageViewModel : ProcessingViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;
        private ImageSource _imageSource;
        private MediaFile _file;
        private bool _enableButton;
        private DelegateCommand _changeImageCommand;
        private DelegateCommand _addImageCommand;

        public PetImagePageViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService, apiService)
        {
            _navigationService = navigationService;
            _apiService = apiService;
            Title = AppLanguages.TitlePetImagePage;
            // Xamarin.Forms converts the string to a file image source, so a named image resource
            // shows until a photo is chosen.
            ImageSource = "no_image";
        }

        #region Properties

        public ImageSource ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }

        /// <summary>
        /// The upload button is on only once a photo has been chosen.
        /// </summary>
        public bool EnableButton
        {
            get => _enableButton;
            set => SetProperty(ref _enableButton, value);
        }

        #endregion

        #region Commands

        public DelegateCommand ChangeImageCommand => _changeImageCommand ?? (_changeImageCommand = new DelegateCommand(ChangeImageAsync));
        public DelegateCommand AddImageCommand => _addImageCommand ?? (_addImageCommand = new DelegateCommand(AddImageAsync));

        #endregion

        #region Methods

        private async void ChangeImageAsync()
        {
            await CrossMedia.Current.Initialize();
            // The action sheet returns the text of the tapped button, or null when dismissed, so
            // the answer is compared with the same localized strings it showed.
            string source = await Application.Current.MainPage.DisplayActionSheet(AppLanguages.PictureSource, AppLanguages.Cancel, null, AppLanguages.FromGallery, AppLanguages.FromCamera);
            if (source == null || source == AppLanguages.Cancel)
            {
                return;
            }

            MediaFile file;
            // Any other answer, which leaves only the gallery entry, takes the gallery branch.
            if (source == AppLanguages.FromCamera)
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await ShowErrorMessage(AppLanguages.CamaraNoAvailable);
                    return;
                }
                file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions { Directory = "Sample", Name = "pet.jpg", PhotoSize = PhotoSize.Small });
            }
            else
            {
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await ShowErrorMessage(AppLanguages.GalleryNoAvailable);
                    return;
                }
                file = await CrossMedia.Current.PickPhotoAsync();
            }

            // When no file comes back, as when the user backs out of the camera or picker, the
            // preview, _file and the button stay as they were.
            if (file != null)
            {
                var result = await CropImageService.Instance.CropImage(file.Path, CropRatioType.Square);
                // An empty crop path likewise leaves the earlier photo in place.
                if (string.IsNullOrEmpty(result.FilePath))
                {
                    return;
                }

                // The cropped bytes are read once into memory and the MediaFile returns a fresh
                // MemoryStream over them on each GetStream call, so the upload reads from this
                // copy and not from the crop file.
                var picture = File.ReadAllBytes(result.FilePath);
                _file = new MediaFile(result.FilePath, () => new MemoryStream(picture));
                ImageSource = ImageSource.FromFile(result.FilePath);
                EnableButton = true;
            }
        }

        private async void AddImageAsync()
        {
            Processing(true);
            var url = "https://api.lostpets.example";
            if (!await CheckConnection(url))
            {
                return;
            }

            var token = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);
            var pet = JsonConvert.DeserializeObject<PetResponse>(Settings.Pet);
            var request = new PetImageRequest { PetId = pet.Id, ImageArray = FilesHelper.ReadFully(_file.GetStream()) };
            var response = await _apiService.PostAsync(url, "/api/Pets/AddPetImage", request, "bearer", token.Token);
            if (!response.IsSuccess)
            {
                Processing(false);
                await ShowErrorMessage(response.Message);
                return;
            }

            // The owner, the stored pet and the album are refreshed before going back to it.
            await PetsPageViewModel.GetInstance().UpdateOwnerAsync();
            // UpdateStoredPet copies the pet out of the owner that was just refreshed, and
            // LoadPetImages then reads Settings.Pet, so the three calls must keep this order.
            PetImageItemViewModel.UpdateStoredPet();
            PetAlbumPageViewModel.GetInstance().LoadPetImages();
            Processing(false);
            await ShowInfoMessage(response.Message);
            await _navigationService.GoBackAsync();
        }

        #endregion
    }
}
