/*
 * Wraps one pet alert row with the services needed to open its details. The command checks the
 * status, then uses AlertsPageViewModel's shared instance for the busy indicator, the connection
 * check and the error message. It fetches the detail by Code, stores it in Settings.PetAlertDetail
 * and navigates to the detail page that reads it.
 */
using LorlaLia.Common.Const;
using LorlaLia.Common.Enums;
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
    /// <summary>
    /// Row view model for one alert of the owner's pets; the pet-alert twin of
    /// FreePetAlertItemViewModel.
    /// </summary>
    public class PetAlertItemViewModel : PetAlertResponse
    {
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;
        private DelegateCommand _petAlertDetailsCommand;

        public PetAlertItemViewModel(INavigationService navigationService, IApiService apiService)
        {
            _navigationService = navigationService;
            _apiService = apiService;
        }

        public string DetailsIcon { get; set; }

        /// <summary>
        /// Reported alerts count as active for display, although the details command opens only
        /// Active ones.
        /// </summary>
        public bool IsActive => StatusId == (int)PetAlertStatus.Active || StatusId == (int)PetAlertStatus.Reported;

        public bool IsInactive => !IsActive;

        /// <summary>
        /// Created on first read and then reused, so every binding gets the same command.
        /// </summary>
        public DelegateCommand PetAlertDetailsCommand => _petAlertDetailsCommand ?? (_petAlertDetailsCommand = new DelegateCommand(PetAlertDetails));

        private async void PetAlertDetails()
        {
            // Details open only for an active alert.
            if (StatusId != (int)PetAlertStatus.Active)
            {
                return;
            }

            var page = AlertsPageViewModel.GetInstance();
            page.Processing(true);
            var url = "https://api.lostpets.example";
            if (!await page.CheckConnection(url))
            {
                return;
            }

            // Code must be a Guid string, since Guid.Parse throws otherwise; Source is set to Pet
            // because the row wraps a PetAlertResponse.
            var request = new PetAlertDetailRequest { Code = Guid.Parse(Code), Source = (int)PetAlertSource.Pet };
            var response = await _apiService.GetPetAlertDetailAsync(url, "/api/PetAlerts/PetAlertDetail", request);
            page.Processing(false);
            if (!response.IsSuccess)
            {
                await page.ShowErrorMessage(MessagesConst.PetAlertDetailsLoadError);
                return;
            }

            // The detail is stored before navigating, so the next page can load it from Settings.
            Settings.PetAlertDetail = JsonConvert.SerializeObject(response.Result);
            await _navigationService.NavigateAsync("PetAlertDetailPage");
        }
    }
}
