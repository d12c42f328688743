/*
 * Lets the signed-in owner view and edit a profile loaded from the serialized owner in
 * Settings.Owner. A new picture goes through a gallery pick or camera capture, then a square crop,
 * then an in-memory copy held in _file until a save. Saving validates the names, checks the
 * connection, and sends the fields read from Owner, with picture bytes only when one was chosen.
 * It then stores the server's owner back in Settings.Owner and rebuilds navigation onto a fresh
 * profile page. Picture and password changes are offered only to local users.
 */
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Prism.Commands;
using Prism.Navigation;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.IO;
using Xamarin.Forms;
using Xamarians.CropImage;
using System.Threading.Tasks;
using LorlaLia.Common.Helpers;
using LorlaLia.Dto.Request;
using LorlaLia.Common.Services;

namespace LorlaLia.Prism.ViewModels
{
    public class ProfilePageViewModel : ProcessingViewModel
    {
        // Variables *
        //############
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;

        private OwnerResponse _owner;
        private ImageSource _imageSource;        
        private MediaFile _file;
        private bool _imageSelected;

        private DelegateCommand _changeImageCommand;
        private DelegateCommand _saveCommand;
        private DelegateCommand _changePasswordCommand;

        // Constructors *
        //###############
        public ProfilePageViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService, apiService)
        {
            _navigationService = navigationService;
            _apiService = apiService;

            Title = AppLanguages.TitleMyProfilePage;
            _imageSelected = false;

            LoadOwner();
        }

        // Properties *
        //#############
        public OwnerResponse Owner
        {
            get => _owner;
            set => SetProperty(ref _owner, value);
        }

        public ImageSource ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value); 
        }

        public bool IsLocalUser
        {
            // Read from Settings on each get; nothing in this class raises a change for it, so a
            // binding sees the value present when it reads.
            get => Settings.IsLocalUser;
        }

        // Commands *
        //###########
        public DelegateCommand ChangeImageCommand => _changeImageCommand ?? (_changeImageCommand = new DelegateCommand(ChangeImage));

        public DelegateCommand SaveCommand => _saveCommand ?? (_saveCommand = new DelegateCommand(SaveAsync));

        public DelegateCommand ChangePasswordCommand => _changePasswordCommand ?? (_changePasswordCommand = new DelegateCommand(ChangePassword));

        // Methods *
        //##########
        private async void ChangeImage()
        {
            // The same local-user check guards ChangePassword, so both actions do nothing for
            // other account types.
            if (!Settings.IsLocalUser)
            {
                return;
            }

            // The media plugin needs Initialize before its availability flags and capture calls
            // are used.
            await CrossMedia.Current.Initialize();
         
            string source = await Application.Current.MainPage.DisplayActionSheet(AppLanguages.PictureSource, AppLanguages.Cancel, null, AppLanguages.FromGallery, AppLanguages.FromCamera);
            // Dismissing the sheet with the cancel button returns the cancel label, and without a
            // choice null; both keep the current picture.
            if (source == null || source == AppLanguages.Cancel)
            {
                return;
            }

            MediaFile file;
            if (source == AppLanguages.FromCamera)
            {
                // If either flag is false, the action ends with an error alert and nothing is
                // captured.
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await ShowErrorMessage(AppLanguages.CamaraNoAvailable);
                    return;                    
                }

                // PhotoSize.Small asks the plugin to downscale the capture, which keeps the bytes
                // sent on save smaller.
                file = await CrossMedia.Current.TakePhotoAsync(
                    new StoreCameraMediaOptions
                    {
                        Directory = "Sample",
                        Name = "profile.jpg",
                        PhotoSize = PhotoSize.Small,
                    });
            }
            else
            {
                if(!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await ShowErrorMessage(AppLanguages.GalleryNoAvailable);
                    return;
                }
                file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions());
            }

            CropResult result;
            // A null file or crop path means the user backed out of the camera, gallery or crop,
            // and the shown picture stays as it was.
            if (file != null)
            { 
                result = await CropImageService.Instance.CropImage(file.Path, CropRatioType.Square);                
                if (string.IsNullOrEmpty(result.FilePath))
                {
                    return;
                }

                // All cropped bytes are read now, and the stream factory wraps the same array in a
                // new MemoryStream on each GetStream call, so SaveAsync can read the picture again
                // on a retry.
                var byteArray = File.ReadAllBytes(result.FilePath);
                _file = new MediaFile(result.FilePath, () => new MemoryStream(byteArray));
                ImageSource = ImageSource.FromFile(result.FilePath);
                _imageSelected = true;
            }            
        }

        private void LoadOwner()
        {            
            // Settings.Owner must hold a serialized owner here; the picture shows the stored image
            // URL until the user crops a new one.
            Owner = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
            ImageSource = Owner.ImageUrl;
        }

        private async void SaveAsync()
        {
            bool isValid = await ValidateDataAsync();
            if (!isValid)
            {
                return;
            }

            Processing(true);
            string url = "https://api.lostpets.example";

            bool connection = await CheckConnection(url);
            if (!connection)
            {
                return;
            }

            // A null array, the case when no picture was picked on this page, sends the update
            // without an image.
            byte[] imageArray = null;
            if (_file != null)
            {                
                imageArray = FilesHelper.ReadFully(_file.GetStream());
            }            

            var request = new UpdateUserRequest
            {                
                ImageArray = imageArray,
                Email = Owner.Email,
                FirstName = Owner.FirstName,
                LastName = Owner.LastName,
                PhoneNumber = Owner.PhoneNumber,                
            };

            var tokenResult = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);

            // The bearer token is the one saved as JSON in Settings.Token.
            var response = await _apiService.UpdateOwnerAsync(url, "/api/Account/UpdateUser", request, "bearer", tokenResult.Token);

            if (!response.IsSuccess)
            {
                Processing(false);
                await ShowErrorMessage(response.Message);
                return;
            }

            // The file is kept until the server accepts it, so a retry sends the same picture.
            _file?.Dispose();

            // The server's answer replaces the stored owner, so later reads of Settings.Owner,
            // including LoadOwner on the next profile page, see the saved values.
            Settings.Owner = JsonConvert.SerializeObject(response.Result);

            // The absolute path rebuilds the navigation stack and gives a new profile page;
            // Processing(false) and the info alert then run on this instance after that navigation
            // completes.
            await _navigationService.NavigateAsync("/LorlaLiaMasterDetailPage/NavigationPage/ProfilePage");

            Processing(false);

            await ShowInfoMessage(AppLanguages.UserUpdated);
        }

        private async void ChangePassword()
        {
            if (!Settings.IsLocalUser)
            {
                return;
            }

            await _navigationService.NavigateAsync("ChangePasswordPage");
        }

        private async Task<bool> ValidateDataAsync()
        {            
            // Only the two names are checked. The first empty one shows its error and stops the
            // save before any busy state is set.
            if (string.IsNullOrEmpty(Owner.FirstName))
            {
                await ShowErrorMessage(AppLanguages.FirstNameRequiredError);
                return false;
            }

            if (string.IsNullOrEmpty(Owner.LastName))
            {
                await ShowErrorMessage(AppLanguages.LastNameRequiredError);
                return false;
            }

            return true;
        }
    }
}
