/*
 * Drives one form for both adding and editing a pet; which mode is used depends on whether
 * Settings.Pet holds stored pet JSON. The constructor calls LoadPet, which fills Pet, the starting
 * image and the texts, then loads the type and gender pickers from JSON lists in Settings.
 * ChangeImageCommand lets the user take or pick a photo, crops it square and keeps the bytes in
 * _file. SaveCommand validates, sends the pet with any new picture to a create or update endpoint,
 * refreshes the owner data through PetsPageViewModel and returns to the pets page.
 */
using Newtonsoft.Json;
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Prism.Commands;
using Prism.Navigation;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using LorlaLia.Common.Services;
using LorlaLia.Common.Helpers;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.IO;
using Xamarians.CropImage;

namespace LorlaLia.Prism.ViewModels
{
    public class EditPetPageViewModel : ProcessingViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;

        private ObservableCollection<PetTypeResponse> _petTypes;
        private PetTypeResponse _petType;

        private ObservableCollection<PetGenderResponse> _petGenders;
        private PetGenderResponse _petGender;

        private PetResponse _pet;
        /// <summary>
        /// Cropped picture waiting to be uploaded; it stays null while editing unless a new photo
        /// is chosen.
        /// </summary>
        private MediaFile _file;
        private ImageSource _imageSource;
        private string _buttonText;
        /// <summary>
        /// True once the form has an image it can keep: the stored pet's URL when editing, or a
        /// cropped photo after ChangeImageAsync. ValidateDataAsync refuses to save while it is
        /// false.
        /// </summary>
        private bool _imageSelected;
        private DelegateCommand _changeImageCommand;
        private DelegateCommand _saveCommand;

        public EditPetPageViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService, apiService) {

            _navigationService = navigationService;
            _apiService = apiService;

            LoadPet();
        }

        public PetResponse Pet
        {
            get { return _pet; }
            set { SetProperty(ref _pet, value); }
        }

        public ImageSource ImageSource
        {
            get { return _imageSource; }
            set { SetProperty(ref _imageSource, value); }
        }

        public string ButtonText
        {
            get { return _buttonText; }
            set { SetProperty(ref _buttonText, value); }
        }

        public ObservableCollection<PetTypeResponse> PetTypes
        {
            get { return _petTypes; }
            set { SetProperty(ref _petTypes, value); }
        }

        public PetTypeResponse PetType
        {
            get { return _petType; }
            set { SetProperty(ref _petType, value); }
        }

        public ObservableCollection<PetGenderResponse> PetGenders
        {
            get { return _petGenders; }
            set { SetProperty(ref _petGenders, value); }
        }

        public PetGenderResponse PetGender
        {
            get { return _petGender; }
            set { SetProperty(ref _petGender, value); }
        }

        public DelegateCommand ChangeImageCommand => _changeImageCommand ?? (_changeImageCommand = new DelegateCommand(ChangeImageAsync));

        public DelegateCommand SaveCommand => _saveCommand ?? (_saveCommand = new DelegateCommand(SaveAsync));

        private void LoadPet()
        {
            if (!string.IsNullOrEmpty(Settings.Pet))
            {
                Pet = JsonConvert.DeserializeObject<PetResponse>(Settings.Pet);
                ImageSource = Pet.ImageUrl;
                // The existing image counts as selected, so an edit can be saved without choosing
                // a new photo.
                _imageSelected = true;
                Title = AppLanguages.TitleEditPetPage;
                ButtonText = "Actualizar";
            }
            else
            {
                // Id 0 marks a new pet, which SaveAsync sends to the create endpoint; Born starts
                // at today's date.
                Pet = new PetResponse { Id = 0, Born = DateTime.Today };
                ImageSource = "no_pet_primary";
                // The placeholder image does not count as selected, so a new pet needs a photo
                // before it can be saved.
                _imageSelected = false;
                Title = AppLanguages.NewPet;
                ButtonText = "Agregar";
            }

            // These must run after Pet is set, because the pickers preselect by matching
            // Pet.PetType and Pet.PetGender names.
            LoadPetTypes();
            LoadPetGenders();
        }

        private void LoadPetTypes()
        {
            var petTypes = JsonConvert.DeserializeObject<PetTypeResponse[]>(Settings.PetTypes);

            PetTypes = new ObservableCollection<PetTypeResponse>(petTypes);

            if (!string.IsNullOrEmpty(Pet.PetType))
            {
                // Matching is by exact name. If no type has that name, PetType stays null and
                // validation stops the save.
                PetType = PetTypes.FirstOrDefault(pt => pt.Name == Pet.PetType);
            }
        }

        private void LoadPetGenders()
        {
            var petGenders = JsonConvert.DeserializeObject<PetGenderResponse[]>(Settings.PetGenders);
            PetGenders = new ObservableCollection<PetGenderResponse>(petGenders);

            if (!string.IsNullOrEmpty(Pet.PetGender))
            {
                PetGender = PetGenders.FirstOrDefault(pt => pt.Name == Pet.PetGender);
            }
        }

        private async void ChangeImageAsync()
        {
            // The media plugin is initialized before its availability flags are read.
            await CrossMedia.Current.Initialize();
            var action = await Application.Current.MainPage.DisplayActionSheet(AppLanguages.PictureSource,
                                                                               AppLanguages.Cancel,
                                                                               null,
                                                                               AppLanguages.FromGallery,
                                                                               AppLanguages.FromCamera);
            // A null result or the cancel text both mean no choice was made, so nothing changes.
            if (action == null || action == AppLanguages.Cancel)
            {
                return;
            }

            MediaFile file;
            if (action == AppLanguages.FromCamera)
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await ShowErrorMessage(AppLanguages.CamaraNoAvailable);
                    return;
                }

                // The photo is stored as Sample/profile.jpg at the plugin's small size.
                file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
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

            // A null file or crop path means no photo came back, so the shown image, _file and
            // _imageSelected are left as they were.
            if (file != null)
            {
                // The chosen photo is cropped to a square ratio before it is shown or kept.
                var result = await CropImageService.Instance.CropImage(file.Path, Xamarians.CropImage.CropRatioType.Square);
                if (string.IsNullOrEmpty(result.FilePath))
                {
                    return;
                }

                // The cropped file is read into memory once, and each GetStream call gets a fresh
                // MemoryStream over those bytes, so the stream can be obtained again after an
                // earlier read.
                var picture = File.ReadAllBytes(result.FilePath);
                _file = new MediaFile(result.FilePath, () => new MemoryStream(picture));

                ImageSource = ImageSource.FromFile(result.FilePath);
                _imageSelected = true;
            }
        }

        private async void SaveAsync()
        {
            var isValid = await ValidateDataAsync();

            if (!isValid)
            {
                return;
            }

            Processing(true);

            var url = "https://www.backend.example";

            if (!await CheckConnection(url))
            {
                return;
            }

            var token = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);
            var owner = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);

            // When editing without a new photo, imageArray stays null and the request carries no
            // image bytes.
            byte[] imageArray = null;
            if (_file != null)
            {
                imageArray = FilesHelper.ReadFully(_file.GetStream());
            }

            // PetType and PetGender are non-null here because ValidateDataAsync rejected missing
            // selections.
            var petRequest = new PetRequest
            {
                OwnerId = owner.Id,
                Id = Pet.Id,
                ImageArray = imageArray,
                Name = Pet.Name,
                PetTypeId = PetType.Id,
                PetGenderId = PetGender.Id,
                Breed = Pet.Breed,
                Born = Pet.Born,
                Comment = Pet.Comment,
            };

            Dto.Response.Response<object> response = null;
            // Id 0 selects creation by POST. Any other Id updates that pet by PUT with the Id in
            // the route; for example, Id 7 goes to /api/Pets/UpdatePet/7.
            if (Pet.Id == 0)
            {
                response = await _apiService.PostAsync(url, "/api/Pets/CreatePet", petRequest, "bearer", token.Token);
            }
            else
            {
                response = await _apiService.PutAsync(url, $"/api/Pets/UpdatePet/{petRequest.Id}", petRequest, "bearer", token.Token);
            }

            Processing(false);

            if (!response.IsSuccess)
            {
                await ShowErrorMessage(response.Message);
                return;
            }

            // The file is kept until the server accepts it, so a retry sends the same picture.
            _file?.Dispose();

            // A create does not change Pet.Id, so an Id of 0 still selects the created message.
            await ShowInfoMessage(Pet.Id == 0 ? AppLanguages.PetCreated : AppLanguages.PetUpdated);
            
            // The owner refresh is awaited before navigating; the leading slash resets the
            // navigation stack to the pets page.
            await PetsPageViewModel.GetInstance().UpdateOwnerAsync();
            await _navigationService.NavigateAsync("/LorlaLiaMasterDetailPage/NavigationPage/PetsPage");
        }

        private async Task<bool> ValidateDataAsync()
        {
            // Checks run in this order and stop at the first failure, so only that message is
            // shown. The text fields reject null or empty values but accept spaces.
            if (!_imageSelected)
            {
                await ShowErrorMessage(AppLanguages.ImageRequiredError);
                return false;
            }
            if (string.IsNullOrEmpty(Pet.Name))
            {
                await ShowErrorMessage(AppLanguages.PetNameRequiredError);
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
            if (string.IsNullOrEmpty(Pet.Breed))
            {
                await ShowErrorMessage(AppLanguages.PetBreedRequiredError);
                return false;
            }
            if (string.IsNullOrEmpty(Pet.Comment))
            {
                await ShowErrorMessage(AppLanguages.PetCommentRequiredError);
                return false;
            }
            return true;
        }
    }
}
