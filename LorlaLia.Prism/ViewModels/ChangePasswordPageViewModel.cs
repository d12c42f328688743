/*
 * Lets the signed-in owner change their password. ChangePasswordCommand runs ChangePassword, which
 * validates the three entries and builds a request from the stored owner's email and the two
 * passwords. It then checks the connection and calls the API with the stored bearer token. The
 * server's message is shown on both failure and success, and on success the page goes back.
 */
using Newtonsoft.Json;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Threading.Tasks;

namespace LorlaLia.Prism.ViewModels
{
    public class ChangePasswordPageViewModel : ProcessingViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;

        private DelegateCommand _changePasswordCommand;
        public ChangePasswordPageViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService, apiService) {

            _navigationService = navigationService;
            _apiService = apiService;

            Title = AppLanguages.TitleChangePasswordPage;
        }

        /// <summary>
        /// Plain auto-properties raise no change notifications, so the view can write them through
        /// bindings but the view model cannot push new values back to it.
        /// </summary>
        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }
        public string PasswordConfirm { get; set; }

        public DelegateCommand ChangePasswordCommand => _changePasswordCommand ?? (_changePasswordCommand = new DelegateCommand(ChangePassword));

        private async void ChangePassword()
        {
            var isValid = await ValidateData();

            if (!isValid)
            {
                return;
            }

            Processing(true);
            
            var owner = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
            var token = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);

            var changePasswordRequest = new ChangePasswordRequest
            {
                Email = owner.Email,
                NewPassword = NewPassword,
                OldPassword = CurrentPassword
            };

            var url = "https://www.backend.example";

            if (!await CheckConnection(url))
            {
                return;
            }

            var response = await _apiService.ChangePasswordAsync(url, "/api/Account/ChangePassword", changePasswordRequest, "bearer", token.Token);
            // The busy state ends as soon as the call returns, before either message is shown, so
            // both branches leave it off.
            Processing(false);

            if (!response.IsSuccess)
            {
                await ShowErrorMessage(response.Message);
                return;
            }

            await ShowInfoMessage(response.Message);

            await _navigationService.GoBackAsync();
        }

        private async Task<bool> ValidateData()
        {
            if (string.IsNullOrEmpty(CurrentPassword))
            {
                await ShowErrorMessage(AppLanguages.PasswordRequiredError);
                return false;
            }

            // A new password must be at least 6 characters: "abc12" (length 5) fails here, while
            // "abc123" passes.
            if (string.IsNullOrEmpty(NewPassword) || NewPassword?.Length < 6)
            {
                await ShowErrorMessage(AppLanguages.PassworNewRequiredError);
                return false;
            }

            if (string.IsNullOrEmpty(PasswordConfirm))
            {
                await ShowErrorMessage(AppLanguages.PassworConfirmRequiredError);
                return false;
            }

            // NewPassword is already known to be non-empty here. String.Equals is ordinal and
            // case-sensitive, so "Abc123" and "abc123" do not match.
            if (!NewPassword.Equals(PasswordConfirm))
            {
                await ShowErrorMessage(AppLanguages.PasswordConfirmNotMatchError);
                return false;
            }

            return true;
        }
    }
}
