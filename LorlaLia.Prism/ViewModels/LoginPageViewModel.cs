/*
 * Signs a user in, either with email and password or through Google or Facebook OAuth, and then
 * loads that user's owner record. Both paths end in ProcessOwnerByEmailAsync: the password path
 * gets a token from the API directly, while the social paths register the provider profile and
 * receive a token back. ProcessOwnerByEmailAsync then stores the session in Settings, loads shared
 * data through the helper and navigates on. Processing(true) marks the page busy at the start of
 * every attempt, and each failure or completion branch clears it.
 */
using LorlaLia.Common.Enums;
using Xamarin.Auth;
using System;
using System.Linq;
using LorlaLia.Prism.Helpers;
using Prism.Commands;
using Prism.Navigation;
using LorlaLia.Dto.Request;
using LorlaLia.Common.Services;
using System.Threading.Tasks;
using LorlaLia.Common.Const;
using LorlaLia.Dto.Response;
using System.Net.Http;
using Newtonsoft.Json;
using LorlaLia.Common.Models;
using Xamarin.Auth.Presenters;
using Xamarin.Forms;
using LorlaLia.Common.Helpers;
using Prism;
using LorlaLia.Prism.Authentication;

namespace LorlaLia.Prism.ViewModels {
	public class LoginPageViewModel : ProcessingViewModel {
		/// <summary>
		/// Last account found in the store for AuthConstants.AppName; read before a social sign-in
		/// and replaced by the new account once it succeeds.
		/// </summary>
		private Account account;
		/// <summary>
		/// Created once in the constructor and shared by both social flows; OnAuthCompleted deletes
		/// the previous account and saves the new one here.
		/// </summary>
		[Obsolete]
		private AccountStore store;
		private readonly INavigationService _navigationService;
		private readonly IApiService _apiService;
		private string _password;
		private DelegateCommand _loginCommand;
		private DelegateCommand _registerCommand;
		private DelegateCommand _forgotPasswordCommand;
		private DelegateCommand _googleLoginCommand;
		private DelegateCommand _facebookLoginCommand;
		private readonly ISharedHelper _sharedHelper;

		[Obsolete]
		public LoginPageViewModel(INavigationService navigationService, IApiService apiService, ISharedHelper sharedHelper) : base(navigationService, apiService) {
			_navigationService = navigationService;
			_apiService = apiService;
			_sharedHelper = sharedHelper;

			store = AccountStore.Create();

			Title = AppLanguages.TitleLoginPage;
			// Starts true; its value is copied into Settings.IsRemembered only after a successful
			// login.
			IsRemember = true;
		}

		public string Email { get; set; }
		public bool IsRemember { get; set; }
		/// <summary>
		/// Uses SetProperty so that clearing it after a failed login also clears the bound entry;
		/// Email raises no change notification.
		/// </summary>
		public string Password {
			get => _password;
			set => SetProperty(ref _password, value);
		}

		/// <summary>
		/// Each command is created on first access and the same instance is returned afterwards.
		/// </summary>
		public DelegateCommand LoginCommand => _loginCommand ?? (_loginCommand = new DelegateCommand(LoginAsync));
		public DelegateCommand RegisterCommand => _registerCommand ?? (_registerCommand = new DelegateCommand(Register));
		public DelegateCommand ForgotPasswordCommand => _forgotPasswordCommand ?? (_forgotPasswordCommand = new DelegateCommand(ForgotPassword));
		
		[Obsolete]
		public DelegateCommand GoogleLoginCommand => _googleLoginCommand ?? (_googleLoginCommand = new DelegateCommand(GoogleLogin));
		
		[Obsolete]
		public DelegateCommand FacebookLoginCommand => _facebookLoginCommand ?? (_facebookLoginCommand = new DelegateCommand(FacebookLogin));

		/// <summary>
		/// Runs as a command handler, so it is async void. Order: validate, mark busy, check
		/// connection, request a token, then hand off to ProcessOwnerByEmailAsync, which clears the
		/// busy state.
		/// </summary>
		private async void LoginAsync() {
			if (!await ValidateData()) {
				return;
			}

			Processing(true);

			string url = "https://www.lostpets.example";

			if (!await CheckConnection(url)) {
				return;
			}

			TokenRequest request = new TokenRequest {
				UserName = Email,
				Password = Password
			};

			Response<TokenResponse> response = await _apiService.GetTokenAsync(url, "/Account/CreateToken", request);

			// A rejected login keeps the email but empties the password before the user retries.
			if (!response.IsSuccess) {
				Processing(false);
				await ShowErrorMessage(AppLanguages.LoginError);
				Password = string.Empty;
				return;
			}

			TokenResponse tokenResult = response.Result;

			await ProcessOwnerByEmailAsync(url, tokenResult, Email);
		}

		/// <summary>
		/// Checks Email first and then Password, so only the first missing field is reported;
		/// whitespace counts as a value.
		/// </summary>
		private async Task<bool> ValidateData() {
			if (string.IsNullOrEmpty(Email)) {
				await ShowErrorMessage(AppLanguages.EmailRequiredError);
				return false;
			}

			if (string.IsNullOrEmpty(Password)) {
				await ShowErrorMessage(AppLanguages.PasswordRequiredError);
				return false;
			}

			return true;
		}

		[Obsolete]
		private async void GoogleLogin() {
			Processing(true);

			string url = "https://www.lostpets.example";
			if (!await CheckConnection(url)) {
				return;
			}

			string clientId = null;
			string redirectUrl = null;

			// Only iOS and Android set these values; on any other platform clientId and
			// redirectUrl stay null.
			switch (Device.RuntimePlatform) {
				case Device.iOS:
					clientId = AuthConstants.GoogleiOSClientId;
					redirectUrl = AuthConstants.GoogleiOSRedirectUrl;
					break;

				case Device.Android:
					clientId = AuthConstants.GoogleAndroidClientId;
					redirectUrl = AuthConstants.GoogleAndroidRedirectUrl;
					break;
			}

			// Read before the new sign-in so that OnAuthCompleted can delete this account when it
			// saves the new one.
			account = store.FindAccountsForService(AuthConstants.AppName).FirstOrDefault();
			// Google passes a null client secret and an access token URL, with true as the last
			// argument.
			var authenticator = new OAuth2Authenticator(clientId, null, AuthConstants.GoogleScope, new Uri(AuthConstants.GoogleAuthorizeUrl), new Uri(redirectUrl), new Uri(AuthConstants.GoogleAccessTokenUrl), null, true);

			authenticator.Completed += OnAuthCompleted;
			authenticator.Error += OnAuthError;

			AuthenticationState.Authenticator = authenticator;

			var presenter = new OAuthLoginPresenter();
			// The result comes back through the Completed or Error event, not from this call.
			presenter.Login(authenticator);
		}

		[Obsolete]
		private async void FacebookLogin() {
			Processing(true);

			string url = "https://www.lostpets.example";
			if (!await CheckConnection(url)) {
				return;
			}

			string clientId = null;
			string redirectUrl = null;

			switch (Device.RuntimePlatform) {
				case Device.iOS:
					clientId = AuthConstants.FacebookiOSClientId;
					redirectUrl = AuthConstants.FacebookiOSRedirectUrl;
					break;

				case Device.Android:
					clientId = AuthConstants.FacebookAndroidClientId;
					redirectUrl = AuthConstants.FacebookAndroidRedirectUrl;
					break;
			}

			account = store.FindAccountsForService(AuthConstants.AppName).FirstOrDefault();
			// Uses the shorter overload, with no client secret and false as the last argument.
			var authenticator = new OAuth2Authenticator(clientId, AuthConstants.FacebookScope, new Uri(AuthConstants.FacebookAuthorizeUrl), new Uri(AuthConstants.FacebookAccessTokenUrl), null, false);

			authenticator.Completed += OnAuthCompleted;
			authenticator.Error += OnAuthError;

			AuthenticationState.Authenticator = authenticator;

			var presenter = new OAuthLoginPresenter();
			presenter.Login(authenticator);
		}

		private async void Register() 
			=> await _navigationService.NavigateAsync("RegisterPage");

		private async void ForgotPassword() 
			=> await _navigationService.NavigateAsync("RememberPasswordPage");
		
		[Obsolete]
		private async void OnAuthCompleted(object sender, AuthenticatorCompletedEventArgs e) {
			// Both handlers are detached first so that a later sign-in on a new authenticator does
			// not fire them twice.
			var authenticator = sender as OAuth2Authenticator;
			if (authenticator != null) {
				authenticator.Completed -= OnAuthCompleted;
				authenticator.Error -= OnAuthError;
			}

			if (e.IsAuthenticated) {
				RegisterSocialUserRequest socialUser = null;

				// The provider is identified by the host of the authorize URL; any other host
				// leaves socialUser null and nothing is registered.
				if (authenticator.AuthorizeUrl.Host == "www.facebook.com") {
					var httpClient = new HttpClient();

					// The access token comes from the account properties returned by the OAuth
					// flow and is used to request the profile fields and a large picture.
					string userJson = await httpClient.GetStringAsync($"https://graph.facebook.com/me?fields=id,name,first_name,last_name,email,picture.type(large)&access_token={e.Account.Properties["access_token"]}");

					FacebookUser facebookUser = JsonConvert.DeserializeObject<FacebookUser>(userJson);

					// Deleting and then saving keeps a single account per app name in the store,
					// and the field now points to the new account.
					if (account != null) {
						store.Delete(account, AuthConstants.AppName);
					}
					await store.SaveAsync(account = e.Account, AuthConstants.AppName);

					socialUser = new RegisterSocialUserRequest {
						FirstName = facebookUser.First_Name,
						LastName = facebookUser.Last_Name,
						Email = facebookUser.Email,
						ImageUrl = facebookUser.Picture.Data.Url,
						Password = facebookUser.Id,
						UserType = (int)UserType.Facebook
					};
				} else if (authenticator.AuthorizeUrl.Host == "accounts.google.com") {
					var request = new OAuth2Request("GET", new Uri(AuthConstants.GoogleUserInfoUrl), null, e.Account);
					var response = await request.GetResponseAsync();

					GoogleUser googleUser = null;

					// With a null response googleUser stays null.
					if (response != null) {
						string userJson = await response.GetResponseTextAsync();
						googleUser = JsonConvert.DeserializeObject<GoogleUser>(userJson);
					}

					if (account != null) {
						store.Delete(account, AuthConstants.AppName);
					}
					await store.SaveAsync(account = e.Account, AuthConstants.AppName);

					socialUser = new RegisterSocialUserRequest {
						FirstName = googleUser.GivenName,
						LastName = googleUser.FamilyName,
						Email = googleUser.Email,
						ImageUrl = googleUser.Picture,
						Password = googleUser.Id,
						UserType = (int)UserType.Google
					};
				}

				if (socialUser != null) {
					await RegisterSocialUser(socialUser);
				}
			}
			else {
				// An unauthenticated result, such as a cancelled sign-in, only clears the busy
				// state.
				Processing(false);
			}
		}

		[Obsolete]
		private void OnAuthError(object sender, AuthenticatorErrorEventArgs e) {
			var authenticator = sender as OAuth2Authenticator;
			if (authenticator != null) {
				authenticator.Completed -= OnAuthCompleted;
				authenticator.Error -= OnAuthError;
			}

			Processing(false);
		}

		/// <summary>
		/// Registers or updates the social profile on the server and gets a token back, then
		/// continues exactly as a password login does.
		/// </summary>
		private async Task RegisterSocialUser(RegisterSocialUserRequest request) {
			string url = "https://www.lostpets.example";
			
			Response<TokenResponse> response = await _apiService.RegisterSocialUserAsync(url, "/api/Account/RegisterSocialUser", request);

			if (!response.IsSuccess) {
				Processing(false);
				// The server's message is shown when it has one; otherwise the generic social
				// login error is shown.
				await ShowErrorMessage(string.IsNullOrEmpty(response.Message) ? AppLanguages.LoginSocialUserError : response.Message);
				return;
			}

			TokenResponse tokenResult = response.Result;

			await ProcessOwnerByEmailAsync(url, tokenResult, request.Email);
		}

		/// <summary>
		/// The final step shared by all login paths: it fetches the owner with the token sent as a
		/// bearer credential, rejects suspended owners, and only then saves the session.
		/// </summary>
		private async Task ProcessOwnerByEmailAsync(string url, TokenResponse tokenResult, string email) {
			Response<OwnerResponse> ownerResponse = await _apiService.GetOwnerByEmailAsync(url, "/api/Owners/GetOwnerByEmail", "bearer", tokenResult.Token, email);

			if (!ownerResponse.IsSuccess) {
				Processing(false);
				await ShowErrorMessage(AppLanguages.LoginUserError);
				return;
			}

			OwnerResponse owner = ownerResponse.Result;

			// A suspended owner is marked logged out, nothing from this login is saved, and the
			// app navigates to a fresh login page.
			if (owner.StatusId == (int)UserStatus.Suspended) {
				Settings.IsLoggedIn = false;
				await PrismApplicationBase.Current.MainPage.DisplayAlert(AppLanguages.Info, AppLanguages.OwnerSuspended, AppLanguages.Accept);
				await _navigationService.NavigateAsync("/NavigationPage/LoginPage");
				return;
			}

			// The token and owner are stored as JSON strings; IsLocalUser is true only when the
			// owner's type is UserType.Local.
			Settings.Token = JsonConvert.SerializeObject(tokenResult);
			Settings.Owner = JsonConvert.SerializeObject(owner);
			Settings.IsRemembered = IsRemember;
			Settings.IsLoggedIn = true;
			Settings.IsLocalUser = owner.Type == (int)UserType.Local;

			// Awaited one after another; the first call needs only the URL, and the next two also
			// use the token.
			await _sharedHelper.SetMapPinAlertsInSettingsAsync(url);
			await _sharedHelper.SetCombosDataInSettingsAsync(url, tokenResult.Token);
			await _sharedHelper.UpdateUserTagInBackendAsync(url, tokenResult.Token);

			Processing(false);
			// The absolute path replaces the navigation stack, so going back does not return to
			// the login page.
			await _navigationService.NavigateAsync("/LorlaLiaMasterDetailPage/NavigationPage/PetsPage");
		}
	}
}
