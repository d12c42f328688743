/*
 * Builds the side-menu model: it reads the stored owner JSON to show the owner's picture and full
 * name, then turns a fixed list of menu entries into MenuItemViewModel items. The constructor runs
 * the profile step first and the menu step second. Every menu item gets this page's own navigation
 * and API services, so each item can navigate by its page name. All three properties are plain
 * auto-properties that are set without change notification, so the view sees the values they hold
 * when it binds.
 */
using Newtonsoft.Json;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Models;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Prism.Navigation;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace LorlaLia.Prism.ViewModels
{
    public class LorlaLiaMasterDetailPageViewModel : ViewModelBase
    {
        readonly INavigationService _navigationService;
        readonly IApiService _apiService;
        public LorlaLiaMasterDetailPageViewModel(
            INavigationService navigationService,
            IApiService apiService) : base(navigationService)
        {
            _navigationService = navigationService;
            _apiService = apiService;
            // Settings.Owner must already hold the owner JSON when this page is built, because the
            // profile step reads it at once.
            LoadProfileData();
            LoadMenus();
        }

        #region Properties
        public ImageSource ImageSource { get; set; }
        public string OwnerName { get; set; }
        public ObservableCollection<MenuItemViewModel> Menus { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Public, so other code can call it again. Because the properties raise no change
        /// notification, a reload only shows in the view after it rebinds.
        /// </summary>
        public void LoadProfileData()
        {
            OwnerResponse owner = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
            // The URL is converted to an ImageSource implicitly, so no image is loaded here.
            ImageSource = owner.ImageUrl;
            // Interpolating a null part gives empty text. For example, FirstName "Ana" with a null
            // LastName yields "Ana " with a trailing space.
            OwnerName = $"{owner.FirstName} {owner.LastName}";
        }

        private void LoadMenus()
        {
            // The list order is the menu order. Each PageName is the navigation target its item
            // uses, so the Logout entry simply goes to LoginPage.
            List<LorlaLiaMenuItem> menuItems = new List<LorlaLiaMenuItem>
            {
                new LorlaLiaMenuItem
                {
                    Icon = "ic_person_menu",
                    PageName = "ProfilePage",
                    Title = AppLanguages.MenuMyProfile
                },
                new LorlaLiaMenuItem
                {
                    Icon = "ic_pets_menu",
                    PageName = "PetsPage",
                    Title = AppLanguages.MenuMyPets
                },
                new LorlaLiaMenuItem
                {
                    Icon = "ic_notifications_active",
                    PageName = "AlertsTabbedPage",
                    Title = AppLanguages.MenuMyAlerts
                },
                new LorlaLiaMenuItem
                {
                    Icon = "ic_comment",
                    PageName = "PublicCommentsPage",
                    Title = AppLanguages.MenuMyComments
                },
                new LorlaLiaMenuItem
                {
                    Icon = "ic_map",                  
                    PageName = "MapPage",
                    Title = AppLanguages.MenuMap
                },
                new LorlaLiaMenuItem
                {
                    Icon = "ic_tune",
                    PageName = "SettingsPage",
                    Title = AppLanguages.MenuSettings
                },
                new LorlaLiaMenuItem
                {
                    Icon = "ic_monetization_on",
                    PageName = "DonatePage",
                    Title = AppLanguages.MenuDonate
                },
                new LorlaLiaMenuItem
                {
                    Icon = "ic_exit_menu",
                    PageName = "LoginPage",
                    Title = AppLanguages.MenuLogout
                }
            };

            // Each item view model is built from a plain LorlaLiaMenuItem, copying only its icon,
            // page name and title.
            Menus = new ObservableCollection<MenuItemViewModel>(menuItems.Select(m => new MenuItemViewModel(_navigationService, _apiService)
                {
                    Icon = m.Icon,
                    PageName = m.PageName,
                    Title = m.Title
                }).ToList());
        }
        #endregion
    }
}
