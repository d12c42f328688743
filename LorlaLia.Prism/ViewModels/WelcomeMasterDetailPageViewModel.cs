/*
 * Builds the fixed side menu shown before sign-in with two entries, login and map, each a menu
 * item view model that receives the navigation and API services, an icon resource name, a page
 * name and a localized title.
 */
using LorlaLia.Common.Services;
using LorlaLia.Prism.Helpers;
using Prism.Navigation;
using System.Collections.ObjectModel;

namespace LorlaLia.Prism.ViewModels
{
    /// <summary>
    /// The guest's side menu: the entries a guest can use without an account.
    /// </summary>
    public class WelcomeMasterDetailPageViewModel : ViewModelBase
    {
        public WelcomeMasterDetailPageViewModel(INavigationService navigationService, IApiService apiService) : base(navigationService)
        {
            Menus = new ObservableCollection<MenuItemViewModel>
            {
                new MenuItemViewModel(navigationService, apiService)
                {
                    Icon = "ic_person_menu",
                    PageName = "LoginPage",
                    Title = AppLanguages.MenuLogin
                },
                new MenuItemViewModel(navigationService, apiService)
                {
                    Icon = "ic_map",
                    PageName = "MapPage",
                    Title = AppLanguages.MenuMap
                }
            };
        }

        public ObservableCollection<MenuItemViewModel> Menus { get; set; }
    }
}
