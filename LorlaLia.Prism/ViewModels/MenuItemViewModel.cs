using LorlaLia.Common.Helpers;
using LorlaLia.Common.Models;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Response;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using System;

namespace LorlaLia.Prism.ViewModels
{
    /// <summary>
    /// Menu entry whose PageName is the target page's registered navigation name.
    /// </summary>
    public class MenuItemViewModel : LorlaLiaMenuItem
    {
        private readonly INavigationService _navigationService;
        private readonly IApiService _apiService;
        private DelegateCommand _selectMenuCommand;

        public MenuItemViewModel(
            INavigationService navigationService,
            IApiService apiService)
        {
            _navigationService = navigationService;
            _apiService = apiService;
        }

        public DelegateCommand SelectMenuCommand => _selectMenuCommand ?? (_selectMenuCommand = new DelegateCommand(SelectMenu));

        private async void SelectMenu()
        {
            // Choosing LoginPage is the logout action: it wipes all settings and rebuilds the
            // guest navigation stack.
            if (this.PageName.Equals("LoginPage"))
            {
                Settings.ClearSettings();
                await _navigationService.NavigateAsync("/WelcomeMasterDetailPage/NavigationPage/LoginPage");
            }
            else
            {
                // Every other entry is appended to the shell as an absolute path, which replaces the
                // whole navigation stack: the main shell for an owner, the welcome shell for a guest.
                string shell = Settings.IsLoggedIn ? "LorlaLiaMasterDetailPage" : "WelcomeMasterDetailPage";
                await _navigationService.NavigateAsync($"/{shell}/NavigationPage/" + this.PageName);
            }
        }
    }
}
