/*
 * Represents one alert row in the map list, filled by MapListPageViewModel with a pin's fields,
 * preformatted date and distance text, and the distance in kilometres used for sorting. Selecting
 * the row fetches that alert's details using the pin's own code and source. It then stores them as
 * JSON in Settings.PetAlertDetail and pushes the detail page onto the current navigation stack,
 * while busy state and errors go through the list page's singleton.
 */
using LorlaLia.Common.Const;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Request;
using LorlaLia.Dto.Response;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using System;

namespace LorlaLia.Prism.ViewModels
{
    public class MapListItemViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;
        private DelegateCommand _selectPetAlertCommand;

        public string Code { get; set; }

        /// <summary>
        /// Passed unchanged into the detail request, so pins from different sources query their own
        /// source.
        /// </summary>
        public int Source { get; set; }

        public string IconUrl { get; set; }

        public string Label { get; set; }

        public string Address { get; set; }

        public DateTime CreatedOn { get; set; }

        public string CreatedOnToString { get; set; }

        public double Distance { get; set; }

        public string DistanceToString { get; set; }

        public string District { get; set; }

        public MapListItemViewModel(
            INavigationService navigationService,
            IApiService apiService)
        {
            _navigationService = navigationService;
            _apiService = apiService;
        }

        public DelegateCommand SelectPetAlertCommand => _selectPetAlertCommand ?? (_selectPetAlertCommand= new DelegateCommand(SelectPetAlertAsync));

        private async void SelectPetAlertAsync()
        {
            MapListPageViewModel.GetInstance().Processing(true);
            var url = "https://api.lostpets.example";
            var connection = await MapListPageViewModel.GetInstance().CheckConnection(url);
            if (!connection)
            {
                return;
            }

            // Code must be GUID text, since Guid.Parse throws otherwise.
            PetAlertDetailRequest petAlertDetailRequest = new PetAlertDetailRequest()
            {
                Code = Guid.Parse(this.Code),
                Source = this.Source,
            };

            var response = await _apiService.GetPetAlertDetailAsync(url, "/api/PetAlerts/PetAlertDetail", petAlertDetailRequest);
            MapListPageViewModel.GetInstance().Processing(false);
            if (!response.IsSuccess)
            {
                await MapListPageViewModel.GetInstance().ShowErrorMessage(MessagesConst.PetAlertDetailsLoadError);
                return;
            }

            // Navigation follows the store and happens only on a successful response; a failure
            // shows an error and leaves the list shown.
            Settings.PetAlertDetail = JsonConvert.SerializeObject(response.Result);
            await _navigationService.NavigateAsync("PetAlertDetailPage");
        }
    }
}
