/*
 * Extends the pet response with a navigation service, so one object is both the row's data and its
 * actions; IsActive and IsLost compare StatusId with the PetStatus values so the row can show the
 * buttons that fit the pet's state.
 */
using LorlaLia.Common.Enums;
using LorlaLia.Common.Helpers;
using LorlaLia.Dto.Response;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;

namespace LorlaLia.Prism.ViewModels
{
    /// <summary>
    /// Row view model for one pet in the pets list. Each command stores the pet in Settings.Pet,
    /// where the page it opens reads it.
    /// </summary>
    public class PetItemViewModel : PetResponse
    {
        private readonly INavigationService _navigationService;
        private DelegateCommand _selectPetCommand;
        private DelegateCommand _petAlertCommand;
        private DelegateCommand _petFoundCommand;

        public PetItemViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public bool IsActive => StatusId == (int)PetStatus.Active;

        public bool IsLost => StatusId == (int)PetStatus.Lost;

        public DelegateCommand SelectPetCommand => _selectPetCommand ?? (_selectPetCommand = new DelegateCommand(() => OpenAsync("PetTabbedPage")));
        public DelegateCommand PetAlertCommand => _petAlertCommand ?? (_petAlertCommand = new DelegateCommand(() => OpenAsync("PetAlertPage")));
        public DelegateCommand PetFoundCommand => _petFoundCommand ?? (_petFoundCommand = new DelegateCommand(() => OpenAsync("PetFoundPage")));

        private async void OpenAsync(string pageName)
        {
            // The whole row is serialized before navigating, because the opened page's view model
            // reads Settings.Pet back as a PetResponse, some already in their constructor.
            Settings.Pet = JsonConvert.SerializeObject(this);
            await _navigationService.NavigateAsync(pageName);
        }
    }
}
