/*
 * Registers a new user account and signs the user in right after. Building the page starts an
 * unawaited request for a registration code; on success the code is stored in
 * Settings.RegistrationCode, shown, and its section revealed, and the user must type it back into
 * CodeConfirm. Registering validates the fields in a fixed order, posts the account with the
 * cropped picture bytes and the stored code, then requests a token with the same email and
 * password. With that token it fetches the owner, saves the token, owner and login flags in
 * Settings, loads shared data through ISharedHelper, and resets navigation to the pets page. Each
 * failed server response along the register path clears the busy state and shows an error.
 */
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Prism.Commands;
using Prism.Navigation;
using Newtonsoft.Json;
using Plugin.Media;
using Plugin.Media.Abstractions;
using LorlaLia.Common.Helpers;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarians.CropImage;
using System;
using LorlaLia.Common.Enums;
using LorlaLia.Common.Services;
using LorlaLia.Prism.Views;

namespace LorlaLia.Prism.ViewModels
{
    public class RegisterPageViewModel : ProcessingViewModel
    {
        // Variables*
        //###########
        private readonly INavigationService _navigationService;        
        private readonly IApiService _apiService;
        private readonly ISharedHelper _sharedHelper;
        private ImageSource _imageSource;
        private MediaFile _file;
        private bool _imageSelected;
        private string _registrationCode;
        private bool _registrationCodeSection;

        private DelegateCommand _changeImageCommand;
        private DelegateCommand _registerCommand;

        // Constructors*
        //#############
        public RegisterPageViewModel(INavigationService navigationService,                               
                               IApiService apiService,
                               ISharedHelper sharedHelper) : base(navigationService, apiService)
        {
            _navigationService = navigationService;            
            _apiService = apiService;
            _sharedHelper = sharedHelper;
            Title = AppLanguages.TitleRegisterPage;
            // The placeholder only fills the picture until one is cropped. ValidateData checks
            // _imageSelected rather than ImageSource, so the placeholder alone never passes.
            ImageSource = "no_user_primary";
            _imageSelected = false;
            _registrationCodeSection = false;
            // Called without await from the constructor, so the page appears before the code
            // arrives. RegistrationCodeSection stays false until then, or for good if the request
            // fails.
            GetRegistrationCode();
        }

        // Properties*
        //###########
        public ImageSource ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }

        public string RegistrationCode
        {
            get => _registrationCode;
            set => SetProperty(ref _registrationCode, value);
        }

        public bool RegistrationCodeSection
        {
            get => _registrationCodeSection;
            set => SetProperty(ref _registrationCodeSection, value);
        }

        /// <summary>
        /// Nothing here raises changes for these; they serve as input the page writes and this
        /// class only reads during validation and registration.
        /// </summary>
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string PasswordConfirm { get; set; }
        public string CodeConfirm { get; set; }

        // Commands*
        //##########
        public DelegateCommand ChangeImageCommand => _changeImageCommand ?? (_changeImageCommand = new DelegateCommand(ChangeImageAsync));        
        public DelegateCommand RegisterCommand => _registerCommand ?? (_registerCommand = new DelegateCommand(RegisterAsync));

        //Methods*
        //#########
        private async void ChangeImageAsync()
        {
            await CrossMedia.Current.Initialize();

            string source = await Application.Current.MainPage.DisplayActionSheet(AppLanguages.PictureSource, AppLanguages.Cancel, null, AppLanguages.FromGallery, AppLanguages.FromCamera);
            if (source == null || source == AppLanguages.Cancel)
            {
                return;
            }

            MediaFile file;
            if (source == AppLanguages.FromCamera)
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
                {
                    await ShowErrorMessage(AppLanguages.CamaraNoAvailable);
                    return;
                }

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
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await ShowErrorMessage(AppLanguages.GalleryNoAvailable);
                    return;
                }
                file = await CrossMedia.Current.PickPhotoAsync();
            }

            CropResult result;
            // A null file or crop path means the user backed out, so the placeholder or the
            // earlier picture stays.
            if (file != null)
            {
                result = await CropImageService.Instance.CropImage(file.Path, CropRatioType.Square);
                if (string.IsNullOrEmpty(result.FilePath))
                {
                    return;
                }

                // The cropped bytes are held in memory so the stream factory can return a fresh
                // MemoryStream each time GetStream is called.
                var byteArray = File.ReadAllBytes(result.FilePath);
                _file = new MediaFile(result.FilePath, () => new MemoryStream(byteArray));
                ImageSource = ImageSource.FromFile(result.FilePath);
                // ValidateData requires this flag, not _file, before registration can go ahead.
                _imageSelected = true;
            }            
        }

        private async void GetRegistrationCode()
        {            
            string url = "https://api.lostpets.example";
            bool connection = await CheckConnection(url);
            if (!connection)
            {                
                return;
            }

            var request = new RegistrationCodeRequest
            {
                AppRequestCode = "YOUR_APP_REQUEST_CODE"
            };

            var response = await _apiService.PostAsync(url, "/api/Account/GetRegistrationCode", request);                        

            if (!response.IsSuccess)
            {
                await ShowErrorMessage(response.Message);
                return;
            }

            // The server returns the code in Message. Settings holds the copy that ValidateData
            // compares against and RegisterAsync sends; in this class the RegistrationCode
            // property is only ever set.
            Settings.RegistrationCode = response.Message;
            RegistrationCode = response.Message;
            RegistrationCodeSection = true;
        }

        private async void RegisterAsync()
        {            
            bool isValid = await ValidateData();
            if (!isValid)
            {                
                return;
            }

            // The busy state starts after validation, so validation errors appear with the form
            // still enabled; a failed connection check clears it inside CheckConnection.
            Processing(true);
            string url = "https://api.lostpets.example";
            bool connection = await CheckConnection(url);
            if (!connection)
            {                
                return;
            }

            byte[] imageArray = null;
            if (_file != null)
            {
                imageArray = FilesHelper.ReadFully(_file.GetStream());
            }

            // The code sent is the stored one, not CodeConfirm; ValidateData has already matched
            // the two, ignoring case and outer spaces.
            var request = new RegisterUserRequest
            {
                ImageArray = imageArray,
                FirstName = FirstName,                
                LastName = LastName,
                Email = Email,                
                Password = Password,
                RegistrationCode = Settings.RegistrationCode
            };

            var response = await _apiService.RegisterUserAsync(url, "/api/Account/RegisterUser", request);

            if (!response.IsSuccess)
            {
                Processing(false);
                await ShowErrorMessage(response.Message);
                return;
            }

            // The file is kept until the server accepts it, so a retry sends the same picture.
            _file?.Dispose();

            // The token is requested with the email and password just registered. A failure here
            // comes after the register call succeeded, and the user sees a login error.
            var responseToken = await _apiService.GetTokenAsync(url, "/Account/CreateToken", new TokenRequest { UserName = Email, Password = Password });

            if (!responseToken.IsSuccess)
            {
                Processing(false);
                await ShowErrorMessage(AppLanguages.LoginError);
                return;
            }

            TokenResponse tokenResult = responseToken.Result;

            await ProcessOwnerByEmailAsync(url, tokenResult, request.Email);
        }

        private async Task ProcessOwnerByEmailAsync(string url, TokenResponse tokenResult, string email)
        {
            // The owner is looked up with the new token, using the email from the register
            // request.
            var response = await _apiService.GetOwnerByEmailAsync(url, "/api/Owners/GetOwnerByEmail", "bearer", tokenResult.Token, email);

            if (!response.IsSuccess)
            {
                Processing(false);
                await ShowErrorMessage(AppLanguages.LoginUserError);                
                return;
            }

            //navegar a propietario
            OwnerResponse ownerResult = response.Result;

            // Both are stored as JSON; other view models deserialize Settings.Token and
            // Settings.Owner back into TokenResponse and OwnerResponse before their server calls.
            Settings.Token = JsonConvert.SerializeObject(tokenResult);
            Settings.Owner = JsonConvert.SerializeObject(ownerResult);
            Settings.IsRemembered = true;
            Settings.IsLoggedIn = true;

            // IsLocalUser is true only when the owner's Type equals UserType.Local;
            // ProfilePageViewModel reads it to allow picture and password changes.
            Settings.IsLocalUser = (ownerResult.Type == (int)UserType.Local);
            
            // These helper calls run in sequence after the settings above are written and before
            // navigation, so they have finished when the pets page opens.
            await _sharedHelper.SetMapPinAlertsInSettingsAsync(url);
            await _sharedHelper.SetCombosDataInSettingsAsync(url, tokenResult.Token);

            await _sharedHelper.UpdateUserTagInBackendAsync(url, tokenResult.Token);

            Processing(false);

            // The absolute path replaces the whole navigation stack, so going back cannot return
            // to the register page.
            await _navigationService.NavigateAsync("/LorlaLiaMasterDetailPage/NavigationPage/PetsPage");
        }

        private async Task<bool> ValidateData()
        {
            // The checks run in this order and stop at the first failure, so the user sees one
            // error at a time, starting with the picture.
            if (!_imageSelected)
            {
                await ShowErrorMessage(AppLanguages.ImageRequiredError);
                return false;
            }            

            if (string.IsNullOrEmpty(FirstName))
            {
                await ShowErrorMessage(AppLanguages.FirstNameRequiredError);
                return false;
            }          

            if (string.IsNullOrEmpty(LastName))
            {
                await ShowErrorMessage(AppLanguages.LastNameRequiredError);
                return false;
            }

            if (string.IsNullOrEmpty(Email) || !RegexHelper.IsValidEmail(Email))
            {
                await ShowErrorMessage(AppLanguages.EmailInvalidError);
                return false;
            }           

            // A 5-character password such as abc12 fails, while abc123, with 6 characters, passes.
            if (string.IsNullOrEmpty(Password) || Password.Length < 6)
            {
                await ShowErrorMessage(AppLanguages.PasswordLenghtError);
                return false;
            }

            if (string.IsNullOrEmpty(PasswordConfirm))
            {
                await ShowErrorMessage(AppLanguages.PasswordConfirmRequiredError);
                return false;
            }

            // Password is non-null at this point, so Equals does an ordinal, case-sensitive
            // comparison with the confirmation.
            if (!Password.Equals(PasswordConfirm))
            {
                await ShowErrorMessage(AppLanguages.PasswordConfirmNotMatchError);
                return false;
            }

            // The typed code is trimmed and compared ignoring case, so " ab12 " matches a stored
            // AB12.
            if (string.IsNullOrEmpty(CodeConfirm) || !CodeConfirm.Trim().Equals(Settings.RegistrationCode, StringComparison.CurrentCultureIgnoreCase))
            {
                await ShowErrorMessage(AppLanguages.RegistrationCodeNotMatchError);
                return false;
            }            

            return true;
        }
    }
}
