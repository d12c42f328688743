/*
 * Backs one row of the other-pets alert list. It extends the alert response with an activity flag
 * and two commands, and reports its busy state and messages through the OtherAlertsPageViewModel
 * singleton. The details command fetches the alert's details into Settings and then pushes the
 * detail page onto the current navigation stack. The solve command posts the owner's id and this
 * alert's id with the stored bearer token, then refreshes the owner and reloads the alert list.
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
using System.Threading.Tasks;

namespace LorlaLia.Prism.ViewModels
{
    public class FreePetAlertItemViewModel : FreePetAlertResponse
    {
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;
        private DelegateCommand _petAlertDetailsCommand;
        private DelegateCommand _solveOtherAlertCommand;

        public FreePetAlertItemViewModel(
            INavigationService navigationService,
            IApiService apiService)
        {
            _navigationService = navigationService;
            _apiService = apiService;
        }

        public string DetailsIcon { get; set; }

        public bool IsActive
        {
            get
            {
                // Active and reported alerts count as active; every other status, including unknown
                // ones, counts as inactive.
                if (this.StatusId == (int)PetAlertStatus.Active || this.StatusId == (int)PetAlertStatus.Reported)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Negation of IsActive, so for any StatusId exactly one of the two is true.
        /// </summary>
        public bool IsInactive
        {
            get
            {
                return !IsActive;
            }
        }

        /// <summary>
        /// Created on first read and reused afterwards, so every read returns the same command
        /// instance.
        /// </summary>
        public DelegateCommand PetAlertDetailsCommand => _petAlertDetailsCommand ?? (_petAlertDetailsCommand = new DelegateCommand(PetAlertDetails));

        public DelegateCommand SolveOtherAlertCommand => _solveOtherAlertCommand ?? (_solveOtherAlertCommand = new DelegateCommand(SolveOtherAlert));

        private async void PetAlertDetails()
        {
            // Details open only for an active alert, so a reported alert shows as active but does
            // nothing when tapped.
            if (this.StatusId == (int)PetAlertStatus.Active)
            {
                // The details are written to Settings before navigating, because the detail page
                // reads them from there; without them it stays on the list.
                if (await LoadPetAlertDetails())
                {
                    await _navigationService.NavigateAsync("PetAlertDetailPage");
                }
            }
        }

        private async void SolveOtherAlert()
        {
            // The busy state is switched on before the connection check and off only after the API
            // answers.
            OtherAlertsPageViewModel.GetInstance().Processing(true);
            var url = "https://api.lostpets.example";
            var connection = await OtherAlertsPageViewModel.GetInstance().CheckConnection(url);
            if (!connection)
            {
                return;
            }

            // Settings.Owner and Settings.Token must hold serialized owner and token JSON; the
            // owner's Id and this alert's Id form the request.
            OwnerResponse ownerResponse = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
            TokenResponse tokenResponse = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);
            SolveOtherPetAlertRequest solveOtherPetAlertRequest = new SolveOtherPetAlertRequest()
            {
                OwnerId = ownerResponse.Id,
                Id = this.Id,
            };

            // The stored token is sent as a bearer credential with the post.
            var response = await _apiService.PostAsync(url, "/api/Owners/SolveOtherPetAlert", solveOtherPetAlertRequest, "bearer", tokenResponse.Token);
            OtherAlertsPageViewModel.GetInstance().Processing(false);
            if (!response.IsSuccess)
            {
                await OtherAlertsPageViewModel.GetInstance().ShowErrorMessage(Helpers.AppLanguages.Error);
                return;
            }

            // On success the owner is refreshed through the pets page first, then this list is
            // reloaded and a confirmation is shown; on failure none of these run.
            await PetsPageViewModel.GetInstance().UpdateOwnerAsync();
            OtherAlertsPageViewModel.GetInstance().LoadAlerts();
            await OtherAlertsPageViewModel.GetInstance().ShowInfoMessage(Helpers.AppLanguages.OtherPetAlertClosed);
        }

        /// <summary>
        /// Fetches one alert's details into Settings.PetAlertDetail; it only stores them and never
        /// navigates. False when they could not be fetched.
        /// </summary>
        private async Task<bool> LoadPetAlertDetails()
        {
            // The busy state is turned off once the answer arrives and before success is checked,
            // so both outcomes of the request leave it off.
            OtherAlertsPageViewModel.GetInstance().Processing(true);
            var url = "https://api.lostpets.example";
            var connection = await OtherAlertsPageViewModel.GetInstance().CheckConnection(url);
            if (!connection)
            {
                return false;
            }

            // Code must be GUID text, since Guid.Parse throws otherwise; the source is always Free
            // here, whereas map rows send the source of their own pin.
            PetAlertDetailRequest petAlertDetailRequest = new PetAlertDetailRequest()
            {
                Code = Guid.Parse(this.Code),
                Source = (int)PetAlertSource.Free,
            };

            var response = await _apiService.GetPetAlertDetailAsync(url, "/api/PetAlerts/PetAlertDetail", petAlertDetailRequest);
            OtherAlertsPageViewModel.GetInstance().Processing(false);
            if (!response.IsSuccess)
            {
                await OtherAlertsPageViewModel.GetInstance().ShowErrorMessage(MessagesConst.PetAlertDetailsLoadError);
                return false;
            }

            // The result is stored as a JSON string, a snapshot of the response taken at this
            // moment.
            Settings.PetAlertDetail = JsonConvert.SerializeObject(response.Result);
            return true;
        }
    }
}
