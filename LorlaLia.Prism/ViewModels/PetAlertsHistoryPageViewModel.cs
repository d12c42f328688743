/*
 * Deserializes the pet in Settings.Pet once, when the view model is built, and lists its alerts
 * sorted by CreatedOn with the newest first; ShowPetAlerts and ShowNoPetAlerts are recomputed from
 * that list on each read so the page can switch between the list and an empty message.
 */
using LorlaLia.Common.Helpers;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Newtonsoft.Json;
using Prism.Navigation;
using System.Collections.ObjectModel;
using System.Linq;

namespace LorlaLia.Prism.ViewModels
{
    /// <summary>
    /// The alerts of the pet in Settings.Pet, newest first.
    /// </summary>
    public class PetAlertsHistoryPageViewModel : ViewModelBase
    {
        public PetAlertsHistoryPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Title = AppLanguages.TitlePetAlertsHistoryPage;
            var pet = JsonConvert.DeserializeObject<PetResponse>(Settings.Pet);
            PetAlerts = new ObservableCollection<PetAlertResponse>(pet.Alerts.OrderByDescending(pa => pa.CreatedOn));
        }

        public ObservableCollection<PetAlertResponse> PetAlerts { get; set; }

        public bool ShowPetAlerts => PetAlerts.Any();

        public bool ShowNoPetAlerts => !PetAlerts.Any();
    }
}
