/*
 * Drives the form for reporting a pet that is not the owner's own. The type, gender and alert-type
 * pick lists come from JSON stored in Settings. ChangeImage fills _file and sets _imageSelected
 * after a camera or gallery pick and a crop. SendAlertAsync checks those fields and the
 * selections, confirms a connection, reads the device location and posts the request with the
 * stored bearer token. On success it refreshes the pets page's owner and map data, shows a
 * confirmation and returns to the root page.
 */
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using LorlaLia.Common.Const;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarians.CropImage;
using Xamarin.Forms;

namespace LorlaLia.Prism.ViewModels
{
    public class OtherPetAlertPageViewModel : ProcessingViewModel
    {
        readonly INavigationService _navigationService;
        readonly IApiService _apiService;
        readonly IGeolocatorService _geolocatorService;
        private ObservableCollection<PetTypeResponse> _petTypes;
        private PetTypeResponse _petType;
        private ObservableCollection<PetGenderResponse> _petGenders;
        private PetGenderResponse _petGender;
        private ObservableCollection<PetAlertTypeResponse> _petAlertTypes;
        private PetAlertTypeResponse _petAlertType;
        private ImageSource _imageSource;
        /// <summary>
        /// Holds the cropped picture. Its stream factory returns a new in-memory stream on each
        /// call, so the picture can be read again when a send is retried.
        /// </summary>
        private MediaFile _file;
        /// <summary>
        /// Set only after a crop succeeds; ValidateDataAsync rejects the form while it is false.
        /// </summary>
        private bool _imageSelected;
        private string _comment;
        private DelegateCommand _changeImageCommand;
        private DelegateCommand _sendAlertCommand;

        public OtherPetAlertPageViewModel(INavigationService navigationService, IApiService apiService, IGeolocatorService geolocatorService)
            : base(navigationService, apiService)
        {
            _navigationService = navigationService;
            _apiService = apiService;
            _geolocatorService = geolocatorService;
            Title = AppLanguages.TitleOtherPetAlertPage;
            _imageSelected = false;
            // Load is not awaited. Its body has no await, so it runs to completion synchronously
            // before the constructor returns.
            Load();
        }

        #region Properties

        public ImageSource ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }

        public ObservableCollection<PetTypeResponse> PetTypes
        {
            get => _petTypes;
            set => SetProperty(ref _petTypes, value);
        }

        public PetTypeResponse PetType
        {
            get => _petType;
            set => SetProperty(ref _petType, value);
        }

        public ObservableCollection<PetGenderResponse> PetGenders
        {
            get => _petGenders;
            set => SetProperty(ref _petGenders, value);
        }

        public PetGenderResponse PetGender
        {
            get => _petGender;
            set => SetProperty(ref _petGender, value);
        }

        public ObservableCollection<PetAlertTypeResponse> PetAlertTypes
        {
            get => _petAlertTypes;
            set => SetProperty(ref _petAlertTypes, value);
        }
        public PetAlertTypeResponse PetAlertType
        {
            get => _petAlertType;
            set => SetProperty(ref _petAlertType, value);
        }
        public string Comment
        {
            get => _comment;
            set => SetProperty(ref _comment, value);
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each command is created on first access and then reused.
        /// </summary>
        public DelegateCommand ChangeImageCommand => _changeImageCommand ?? (_changeImageCommand = new DelegateCommand(ChangeImage));
        public DelegateCommand SendAlertCommand => _sendAlertCommand ?? (_sendAlertCommand = new DelegateCommand(SendAlertAsync));

        #endregion

        #region Methods

        private async Task Load()
        {
            // The placeholder image name is shown until a cropped picture replaces it.
            ImageSource = "no_image";
            LoadPetTypes();
            LoadPetGenders();
            LoadPetAlertTypes();
        }

        private void LoadPetTypes()
        {
            // Settings.PetTypes must hold a JSON array of pet types. The other two lists follow
            // the same pattern with their own settings keys.
            List<PetTypeResponse> petTypes = JsonConvert.DeserializeObject<List<PetTypeResponse>>(Settings.PetTypes);
            PetTypes = new ObservableCollection<PetTypeResponse>(petTypes);
        }

        private void LoadPetGenders()
        {
            // petgenders
            List<PetGenderResponse> petGenders = JsonConvert.DeserializeObject<List<PetGenderResponse>>(Settings.PetGenders);
            PetGenders = new ObservableCollection<PetGenderResponse>(petGenders);
        }

        private void LoadPetAlertTypes()
        {
            // petalerttypes
            List<PetAlertTypeResponse> petAlertTypes = JsonConvert.DeserializeObject<List<PetAlertTypeResponse>>(Settings.PetAlertTypes);
            PetAlertTypes = new ObservableCollection<PetAlertTypeResponse>(petAlertTypes);
        }

        private async void ChangeImage()
        {
            // The media plugin is initialized before its camera and picker capabilities are
            // checked.
            await CrossMedia.Current.Initialize();
            // The action sheet returns the text of the tapped button, so the choice is matched
            // against the same localized strings.
            string source = await Application.Current.MainPage.DisplayActionSheet(
                AppLanguages.PictureSource, AppLanguages.Cancel, null,
                AppLanguages.FromGallery, AppLanguages.FromCamera);

            // Dismissing the sheet without a choice gives null, which keeps the picture as Cancel
            // does.
            if (source == null || source == AppLanguages.Cancel)
            {
                return;
            }

            MediaFile file;
            // Any choice other than camera that got past the cancel check is treated as the
            // gallery.
            if (source == AppLanguages.FromCamera)
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await ShowErrorMessage(AppLanguages.CamaraNoAvailable);
                    return;
                }

                // A small photo is taken and saved as profile.jpg under the Sample directory.
                file = await CrossMedia.Current.TakePhotoAsync(
                    new StoreCameraMediaOptions
                    {
                        Directory = "Sample",
                        Name = "profile.jpg",
                        PhotoSize = PhotoSize.Small
                    });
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

            // A null file or crop path means the user backed out of the camera, picker or crop;
            // the earlier image, file and flag stay as they were.
            if (file != null)
            {             
                // The picked or taken picture is cropped with the profile ratio before it is kept.
                CropResult result = await CropImageService.Instance.CropImage(file.Path, CropRatioType.Profile);
                if (string.IsNullOrEmpty(result.FilePath))
                {
                    return;
                }

                // The bytes are read once here, so the crop file is not read again when the stream
                // is requested.
                byte[] bytes = System.IO.File.ReadAllBytes(result.FilePath);
                _file = new MediaFile(result.FilePath, () => new System.IO.MemoryStream(bytes));
                ImageSource = ImageSource.FromFile(result.FilePath);
                // The flag is set last, only after the file and the preview have been replaced.
                _imageSelected = true;
            }
        }

        private async void SendAlertAsync()
        {
            // Validation runs before the busy state is set, so a rejected form never shows the
            // processing indicator.
            if (!await ValidateDataAsync())
            {
                return;
            }

            Processing(true);
            // The base address is used both for the connection check and for the post.
            string url = "https://www.petwatch.example";
            if (!await CheckConnection(url))
            {
                return;
            }

            // The location is fetched first and then read back from the service's Latitude and
            // Longitude properties.
            await _geolocatorService.GetLocationAsync();
            double lat = _geolocatorService.Latitude;
            double lon = _geolocatorService.Longitude;
           
            // This default failed response is what the user sees when no location is obtained.
            Response<object> response = new Response<object>
            {
                IsSuccess = false,
                Message = MessagesConst.LatLongNotFound
            };

            // A zero latitude or longitude is treated as no location fix, so nothing is posted and
            // the default failed response shows that the location could not be read.
            if (lat != 0 && lon != 0)
            {
                // The owner id and the bearer token both come from JSON stored in Settings.
                OwnerResponse owner = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
                TokenResponse token = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);

                // The image is sent as a byte array read from the in-memory stream, or as null
                // when no file is held.
                byte[] imageArray = null;
                if (_file != null)
                {
                    imageArray = FilesHelper.ReadFully(_file.GetStream());
                }
                // The ids come from the three selected pick-list items, which validation has
                // already checked for null.
                OtherPetAlertRequest otherPetAlertRequest = new OtherPetAlertRequest
                {
                    ImageArray = imageArray,
                    OwnerId = owner.Id,
                    PetTypeId = PetType.Id,
                    PetGenderId = PetGender.Id,
                    PetAlertTypeId = PetAlertType.Id,
                    Latitude = lat,
                    Longitude = lon,
                    Comment = Comment
                };


                // The request is posted to the CreateOtherPetAlert endpoint with the bearer scheme
                // and the stored token.
                response = await _apiService.PostAsync(url, "/api/Owners/CreateOtherPetAlert", otherPetAlertRequest, "bearer", token.Token);
            }            
            // The busy state is cleared before any message box is shown.
            Processing(false);

            if (!response.IsSuccess)
            {
                await ShowErrorMessage(response.Message);
                return;
            }

            // The file is kept until the server accepts it, so a retry sends the same picture.
            _file?.Dispose();

            // These calls use the PetsPageViewModel static instance, so that page model must
            // already have been built. They reload the owner and map pins, which then include the
            // new alert.
            await PetsPageViewModel.GetInstance().UpdateOwnerAsync();
            await PetsPageViewModel.GetInstance().UpdateMapPinAlertsAsync();
            await ShowInfoMessage(AppLanguages.OtherPetAlertCreated);
            // After the confirmation message, navigation returns to the root page.
            await _navigationService.GoBackToRootAsync();
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure. With no image and no pet
        /// type, only the image message appears.
        /// </summary>
        private async Task<bool> ValidateDataAsync()
        {
            if (!_imageSelected)
            {
                await ShowErrorMessage(AppLanguages.ImageRequiredError);
                return false;
            }

            if (PetType == null)
            {
                await ShowErrorMessage(AppLanguages.PetTypeRequiredError);
                return false;
            }

            if (PetGender == null)
            {
                await ShowErrorMessage(AppLanguages.PetGenderRequiredError);
                return false;
            }
            if (PetAlertType == null)
            {
                await ShowErrorMessage(AppLanguages.PetAlertTypeRequiredError);
                return false;
            }
            // Only null or empty text is rejected, so a comment made only of spaces passes.
            if (string.IsNullOrEmpty(Comment))
            {
                await ShowErrorMessage(AppLanguages.PetCommentRequiredError);
                return false;
            }
            return true;
        }

        #endregion
    }
}
