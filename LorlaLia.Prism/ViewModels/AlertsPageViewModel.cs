/*
 * Builds the alert list for the current owner from the owner JSON stored in Settings, turning each
 * pet alert into a PetAlertItemViewModel. The list is loaded once, in the constructor. The
 * constructor also stores the instance in a static field so other view models can reach it through
 * GetInstance. ShowPetAlerts and ShowNoPetAlerts are both computed from PetAlerts and are always
 * opposite.
 */
using LorlaLia.Common.Enums;
using Newtonsoft.Json;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Models;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Prism.Commands;
using Prism.Navigation;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace LorlaLia.Prism.ViewModels
{
    public class AlertsPageViewModel : ProcessingViewModel
    {
        /// <summary>
        /// Holds the most recently constructed instance; GetInstance returns null until one has
        /// been created.
        /// </summary>
        private static AlertsPageViewModel _instance;
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;
        private ObservableCollection<PetAlertItemViewModel> _petAlerts;

        public AlertsPageViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService, apiService) {
            _instance = this;
            _navigationService = navigationService;
            _apiService = apiService;
            Title = AppLanguages.TitleAlertsPage;
            LoadAlerts();
        }

        public static AlertsPageViewModel GetInstance()
        {
            return _instance;
        }

        public ObservableCollection<PetAlertItemViewModel> PetAlerts
        {
            get { return _petAlerts; }
            set { SetProperty(ref _petAlerts, value); }
        }

        public bool ShowPetAlerts
        {
            get { return PetAlerts.Any(); }
        }

        public bool ShowNoPetAlerts
        {
            get { return !PetAlerts.Any(); }
        }

        private void LoadAlerts()
        {
            // Alerts of every pet are flattened into one list and sorted newest first by
            // CreatedOn. An owner whose pets have no alerts yields an empty list, which makes
            // ShowNoPetAlerts true.
            var petAlerts = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner).Pets.SelectMany(p => p.Alerts).OrderByDescending(pa => pa.CreatedOn).ToList();
            // An active alert gets the primary chevron and every other status gets the secondary one.
            PetAlerts = new ObservableCollection<PetAlertItemViewModel>(petAlerts.Select(petAlert => new PetAlertItemViewModel(_navigationService, _apiService) {
                Id = petAlert.Id,
                Code = petAlert.Code,
                IconUrl = petAlert.IconUrl,
                ImageUrl = petAlert.ImageUrl,
                Name = petAlert.Name,
                AlertType = petAlert.AlertType,
                Status = petAlert.Status,
                StatusId = petAlert.StatusId,
                DetailsIcon = petAlert.StatusId == (int)PetAlertStatus.Active ? "ic_chevron_right" : "ic_chevron_right_secondary",
                CreatedOn = petAlert.CreatedOn,
                CreatedOnToString = petAlert.CreatedOnToString
            }));
        }
    }
}
