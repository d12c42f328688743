/*
 * Collects a required comment and posts it as a report about an alert or an owner, with the owner
 * id from Settings.Owner and the bearer token from Settings.Token. OnNavigatedTo stores the
 * source, id and code it receives and must run before ReportAsync, whose request reuses them; it
 * also picks the placeholder from the source.
 */
using LorlaLia.Common.Enums;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;

namespace LorlaLia.Prism.ViewModels
{
    /// <summary>
    /// Reports an alert or its owner. The source, id and code come from the alert details page.
    /// </summary>
    public class ReportPageViewModel : ProcessingViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;
        private string _placeHolderComment;
        private int _source;
        private int _id;
        private string _code;
        private DelegateCommand _reportCommand;

        public ReportPageViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService, apiService)
        {
            _navigationService = navigationService;
            _apiService = apiService;
            Title = AppLanguages.TitleReportPage;
        }

        public string PlaceHolderComment
        {
            get => _placeHolderComment;
            set => SetProperty(ref _placeHolderComment, value);
        }

        public string Comment { get; set; }

        public DelegateCommand ReportCommand => _reportCommand ?? (_reportCommand = new DelegateCommand(ReportAsync));

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            _source = parameters.GetValue<int>("source");
            _id = parameters.GetValue<int>("id");
            _code = parameters.GetValue<string>("code");
            // Any source other than the owner value, alerts included, gets the alert placeholder.
            PlaceHolderComment = _source == (int)ReportedHistorySourceTable.Owner ? AppLanguages.ReportOwnerPlaceHolder : AppLanguages.ReportAlertPlaceHolder;
        }

        private async void ReportAsync()
        {
            // This check runs before Processing(true), so a refusal leaves the page idle; a
            // comment of only spaces passes here.
            if (string.IsNullOrEmpty(Comment))
            {
                await ShowErrorMessage(AppLanguages.CommentRequiredError);
                return;
            }

            Processing(true);
            var url = "https://api.lostpets.example";
            if (!await CheckConnection(url))
            {
                return;
            }

            var token = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);
            var owner = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
            // The null-conditional reads turn a null owner into owner id 0 and a null token object
            // into a null token string instead of an exception at this point.
            var request = new ReportRequest { Source = _source, Id = _id, Code = _code, OwnerId = owner?.Id ?? 0, Comment = Comment };
            var response = await _apiService.PostAsync(url, "/api/Reports/AddReport", request, "bearer", token?.Token);
            // The busy flag is cleared before the result is checked, so both outcomes show their
            // message with the page idle.
            Processing(false);
            if (!response.IsSuccess)
            {
                await ShowErrorMessage(response.Message);
                return;
            }

            await ShowInfoMessage(response.Message);
            await _navigationService.GoBackAsync();
        }
    }
}
