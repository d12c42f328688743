/*
 * Lets the signed-in owner post a public comment. SaveCommand runs SaveAsync, which validates the
 * text, checks the connection, reads the stored token and owner JSON from Settings and posts the
 * comment with a bearer token. On success it refreshes the pets and public comments view models
 * through their static GetInstance accessors, shows a confirmation and resets navigation to the
 * public comments page.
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
    public class AddPublicCommentPageViewModel : ProcessingViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;
        private string _comment;
        private DelegateCommand _saveCommand;

        public AddPublicCommentPageViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService, apiService)
        {
            _navigationService = navigationService;
            _apiService = apiService;
            Title = AppLanguages.TitleAddPublicCommentPage;
        }

        public string Comment
        {
            get { return _comment; }
            set { SetProperty(ref _comment, value); }
        }


        public DelegateCommand SaveCommand => _saveCommand ?? (_saveCommand = new DelegateCommand(SaveAsync));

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

            // Settings.Token and Settings.Owner hold JSON strings: the token's Token value becomes
            // the bearer credential, and the owner's Id ties the comment to its author.
            var token = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);
            var owner = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
           
            var addPublicCommentRequest = new AddPublicCommentRequest
            {
                OwnerId = owner.Id,
                Comment = Comment,
            };

            var response = await _apiService.PostAsync(url, "/api/PublicComments/AddPublicComment", addPublicCommentRequest, "bearer", token.Token);

            if (!response.IsSuccess)
            {
                Processing(false);
                await ShowErrorMessage(response.Message);
                return;
            }

            // The owner refresh is awaited before the comment list reloads. Both calls use the
            // GetInstance results without a null check, so they assume those view models have
            // already been created.
            await PetsPageViewModel.GetInstance().UpdateOwnerAsync();
            PublicCommentsPageViewModel.GetInstance().LoadPublicComments();

            Processing(false);
            await ShowInfoMessage(AppLanguages.CommentCreated);

            // The leading slash makes this an absolute Prism navigation, so the stack is rebuilt
            // from the master-detail page instead of being pushed onto the current page.
            await _navigationService.NavigateAsync("/LorlaLiaMasterDetailPage/NavigationPage/PublicCommentsPage");
        }

        private async Task<bool> ValidateDataAsync()
        {
            // Only null or empty text is rejected; a comment made only of spaces passes.
            if (string.IsNullOrEmpty(Comment))
            {
                await ShowErrorMessage(AppLanguages.CommentRequiredError);
                return false;
            }
            return true;
        }
    }

   
}
