/*
 * Lists the owner's alerts about other pets, taken from the stored owner JSON, with the newest
 * first. Each alert becomes a FreePetAlertItemViewModel. The static instance lets other view
 * models reach the most recently built page model and call LoadAlerts again after the stored owner
 * changes. Each load replaces the whole collection and then announces the two computed visibility
 * flags, since nothing else tells the view they changed.
 */
using LorlaLia.Common.Enums;
using Newtonsoft.Json;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Prism.Navigation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LorlaLia.Prism.ViewModels
{
    public class OtherAlertsPageViewModel : ProcessingViewModel
    {
        /// <summary>
        /// Holds the last constructed instance and is overwritten on each construction. GetInstance
        /// returns null until the first one is built.
        /// </summary>
        private static OtherAlertsPageViewModel _instance;
        readonly INavigationService _navigationService;
        readonly IApiService _apiService;
        private ObservableCollection<FreePetAlertItemViewModel> _freePetAlerts;
        public OtherAlertsPageViewModel(INavigationService navigationService,
           IApiService apiService) : base(navigationService, apiService)
        {
            _instance = this;
            _navigationService = navigationService;
            _apiService = apiService;
            Title = AppLanguages.TitleOtherAlertsPage;
            LoadAlerts();
        }

        public static OtherAlertsPageViewModel GetInstance()
        {
            return _instance;
        }

        public ObservableCollection<FreePetAlertItemViewModel> FreePetAlerts
        {
            get => _freePetAlerts;
            set => SetProperty(ref _freePetAlerts, value);
        }

        /// <summary>
        /// Both flags read FreePetAlerts. They rely on the constructor having already run
        /// LoadAlerts, so the collection is set.
        /// </summary>
        public bool ShowFreePetAlerts => FreePetAlerts.Any();
        public bool ShowNoFreePetAlerts => !FreePetAlerts.Any();

        #region Methods

        public void LoadAlerts()
        {
            // Sorted by CreatedOn, newest first: an alert created on day 5 comes before one
            // created on day 2.
            List<FreePetAlertResponse> alerts = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner).FreePetAlerts.OrderByDescending(fpa => fpa.CreatedOn).ToList();
            // Active alerts get the primary chevron icon and alerts in any other status get the
            // secondary one.
            FreePetAlerts = new ObservableCollection<FreePetAlertItemViewModel>(alerts.Select(fp => new FreePetAlertItemViewModel(_navigationService, _apiService)
            {
                Id = fp.Id,
                Code = fp.Code,
                IconUrl = fp.IconUrl,
                ImageUrl = fp.ImageUrl,
                Title = fp.Title,
                PetType = fp.PetType,
                GenderType = fp.GenderType,
                AlertType = fp.AlertType,
                Status = fp.Status,
                StatusId = fp.StatusId,
                DetailsIcon = fp.StatusId == (int)PetAlertStatus.Active ? "ic_chevron_right" : "ic_chevron_right_secondary",
                CreatedOn = fp.CreatedOn,
                CreatedOnToString = fp.CreatedOnToString
            }));
            // These are computed properties, so they must be announced by hand after the
            // collection is replaced.
            RaisePropertyChanged(nameof(ShowFreePetAlerts));
            RaisePropertyChanged(nameof(ShowNoFreePetAlerts));
        }

        #endregion
    }
}
