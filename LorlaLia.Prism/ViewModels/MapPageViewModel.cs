using LorlaLia.Common.Const;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Threading.Tasks;

namespace LorlaLia.Prism.ViewModels
{
    /// <summary>
    /// Map screen; the constructor refreshes the cached pins that the list page later reads.
    /// </summary>
    public class MapPageViewModel : ProcessingViewModel
    {
        public readonly INavigationService _navigationService;
        private readonly IApiService _apiService;
        private readonly ISharedHelper _sharedHelper;
        private DelegateCommand _viewMapListCommand;
        private int _source;
        private string _code;

        public MapPageViewModel(
            INavigationService navigationService,
            IApiService apiService,
            ISharedHelper sharedHelper) : base(navigationService, apiService) 
        {
            _navigationService = navigationService;
            _apiService = apiService;
            _sharedHelper = sharedHelper;
            this.Title = AppLanguages.TitleMapPage;
            // This is fire-and-forget, since a constructor cannot await, so the cached pins may
            // still be stale when the page first appears.
            SetMapPinsAsync();
        }

        public DelegateCommand ViewMapListCommand => _viewMapListCommand ?? (_viewMapListCommand = new DelegateCommand(ViewMapList));

        private async void ViewMapList()
        {
            Settings.Pet = null;
            Settings.PetAlertDetail = null;
            // Guests go to the welcome menu shell and logged-in users to the main shell, matching
            // ViewMap on the list page.
            if (!Settings.IsLoggedIn)
            {
                await _navigationService.NavigateAsync("/WelcomeMasterDetailPage/NavigationPage/MapListPage");
                return;
            }
            await _navigationService.NavigateAsync("/LorlaLiaMasterDetailPage/NavigationPage/MapListPage");
        }

        public async Task SetMapPinsAsync() 
        {
            //LEER DE LA WEB
            //ESTO ES PARA QUE CUANDO ENTRE POR PRIMERA VEZ TENGA LOS ÚLTIMOS REGISTROS PARA MOSTRAR EN EL MAPA
            var url = "https://api.lostpets.example";
            // The pins are written to Settings rather than returned, and MapListPageViewModel
            // reads them from there.
            await _sharedHelper.SetMapPinAlertsInSettingsAsync(url);
        }

        /// <summary>
        /// Same fetch as the row view models, but it takes the code and source explicitly, for
        /// callers arriving through navigation parameters. False when they could not be fetched.
        /// </summary>
        public async Task<bool> LoadPetAlertDetails(Guid code, int source)
        {
            Processing(true);
            var url = "https://api.lostpets.example";
            var connection = await CheckConnection(url);
            if (!connection)
            {
                return false;
            }

            PetAlertDetailRequest petAlertDetailRequest = new PetAlertDetailRequest()
            {
                Code = code,
                Source = source,
            };

            var response = await _apiService.GetPetAlertDetailAsync(url, "/api/PetAlerts/PetAlertDetail", petAlertDetailRequest);
            Processing(false);
            if (!response.IsSuccess)
            {
                await ShowErrorMessage(MessagesConst.PetAlertDetailsLoadError);
                return false;
            }

            Settings.PetAlertDetail = JsonConvert.SerializeObject(response.Result);
            return true;
        }

        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            // A deep link must carry both keys; otherwise the map just stays shown.
            if (parameters.ContainsKey("source") && parameters.ContainsKey("code"))
            {
                _source = parameters.GetValue<int>("source");
                _code = parameters.GetValue<string>("code");
                // Guid.Parse throws if "code" is not a GUID, and the exception escapes this async
                // void handler.
                // Without the details, for example with no connection, the map stays shown.
                if (await LoadPetAlertDetails(Guid.Parse(_code), _source))
                {
                    await NavigationService.NavigateAsync("/LorlaLiaMasterDetailPage/NavigationPage/PetAlertDetailPage");
                }
            }
        }
    }
}
