/*
 * Sets up the app: registers services and pages, then picks the first screen from the stored
 * session, and on resume refreshes the signed-in owner's data. At startup a remembered, unexpired
 * token leads to the pets area or, when a pending navigation to "MapPage" is flagged, straight to
 * that page with alert parameters; otherwise settings are cleared and login opens. The four static
 * fields are shared state that OnInitialized reads once, so they only take effect if set before it
 * runs. On each resume a logged-in owner's data is refreshed, and a suspended owner is signed out
 * and sent back to login.
 */
using LorlaLia.Common.Enums;
using System;
using System.Threading.Tasks;
using Newtonsoft.Json;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Prism.Helpers;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.ViewModels;
using LorlaLia.Prism.Views;
using Prism;
using Prism.DryIoc;
using Prism.Ioc;
using Prism.Navigation;
using Syncfusion.Licensing;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorlaLia.Prism
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Together with PageName this decides the start page; AlertSource and AlertCode become
        /// navigation parameters only when PageName is "MapPage".
        /// </summary>
        public static bool ShallNavigate;
        public static string PageName;
        public static string AlertCode;
        public static int AlertSource;
        /// <summary>
        /// Chains to the other constructor with a null initializer, so no platform-specific
        /// registrations are added.
        /// </summary>
        public App()
            : this(null)
        {
        }

        /// <summary>
        /// PrismApplication receives the initializer and lets it add platform-specific
        /// registrations to the container.
        /// </summary>
        public App(IPlatformInitializer initializer)
            : base(initializer)
        {
        }

        /// <summary>
        /// The receiving page must read these exact keys, "source" and "code", to get the alert
        /// values back.
        /// </summary>
        private NavigationParameters GetNavigationParametersForPetAlertDetail(
            int source,
            string code
        )
        {
            NavigationParameters navegationParameters = new NavigationParameters();
            navegationParameters.Add("source", source);
            navegationParameters.Add("code", code);
            return navegationParameters;
        }

        /// <summary>
        /// The license is registered and InitializeComponent runs before any navigation, and
        /// Settings.Token is parsed as JSON, so text that is not valid JSON throws here before any
        /// page opens.
        /// </summary>
        protected override async void OnInitialized()
        {
            SyncfusionLicenseProvider.RegisterLicense(
                "YOUR_SYNCFUSION_LICENSE_KEY"
            );
            InitializeComponent();
            var token = JsonConvert.DeserializeObject<TokenResponse>(Settings.Token);

            // A missing token deserializes to null, and the lifted comparison is then false, so
            // the user falls through to login.
            if (Settings.IsRemembered && token?.Expiration > DateTime.Now)
            {
                // Only "MapPage" opens with alert parameters; any other page name, or
                // ShallNavigate false, lands on PetsPage.
                if (ShallNavigate && PageName == "MapPage")
                {
                    // For example, AlertSource 2 and AlertCode "A1" reach MapPage as source = 2
                    // and code = "A1".
                    var navigationParameters = GetNavigationParametersForPetAlertDetail(
                        App.AlertSource,
                        App.AlertCode
                    );
                    // The leading "/" makes this absolute navigation, which replaces the whole
                    // stack so Back cannot return to a startup page.
                    await NavigationService.NavigateAsync(
                        $"/LorlaLiaMasterDetailPage/NavigationPage/{PageName}",
                        navigationParameters
                    );
                }
                else
                {
                    await NavigationService.NavigateAsync(
                        "/LorlaLiaMasterDetailPage/NavigationPage/PetsPage"
                    );
                }
            }
            else
            {
                // An unremembered or expired session wipes every stored setting before login.
                Settings.ClearSettings();
                await NavigationService.NavigateAsync(
                    "/WelcomeMasterDetailPage/NavigationPage/LoginPage"
                );
            }
        }

        /// <summary>
        /// Register gives the three services a new instance on each resolve, and
        /// RegisterForNavigation keys each page by its class name, so every segment in the
        /// NavigateAsync paths must match one of these names or navigation fails.
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.Register<IApiService, ApiService>();
            containerRegistry.Register<IGeolocatorService, GeolocatorService>();
            containerRegistry.Register<ISharedHelper, SharedHelper>();
            containerRegistry.RegisterForNavigation<NavigationPage>();
            containerRegistry.RegisterForNavigation<AccountRegisteredPage>();
            containerRegistry.RegisterForNavigation<AddPublicCommentPage>();
            containerRegistry.RegisterForNavigation<AlertsPage>();
            containerRegistry.RegisterForNavigation<AlertsTabbedPage>();
            containerRegistry.RegisterForNavigation<ChangePasswordPage>();
            containerRegistry.RegisterForNavigation<DonatePage>();
            containerRegistry.RegisterForNavigation<EditPetPage>();
            containerRegistry.RegisterForNavigation<LoginPage>();
            containerRegistry.RegisterForNavigation<LorlaLiaMasterDetailPage>();
            containerRegistry.RegisterForNavigation<MapListPage>();
            containerRegistry.RegisterForNavigation<MapPage>();
            containerRegistry.RegisterForNavigation<OtherAlertsPage>();
            containerRegistry.RegisterForNavigation<OtherPetAlertPage>();
            containerRegistry.RegisterForNavigation<PetAlbumPage>();
            containerRegistry.RegisterForNavigation<PetAlertDetailPage>();
            containerRegistry.RegisterForNavigation<PetAlertPage>();
            containerRegistry.RegisterForNavigation<PetAlertsHistoryPage>();
            containerRegistry.RegisterForNavigation<PetFoundPage>();
            containerRegistry.RegisterForNavigation<PetImagePage>();
            containerRegistry.RegisterForNavigation<PetsPage>();
            containerRegistry.RegisterForNavigation<PetTabbedPage>();
            containerRegistry.RegisterForNavigation<ProfilePage>();
            containerRegistry.RegisterForNavigation<PublicCommentsPage>();
            containerRegistry.RegisterForNavigation<RegisterPage>();
            containerRegistry.RegisterForNavigation<RememberPasswordPage>();
            containerRegistry.RegisterForNavigation<ReportPage>();
            containerRegistry.RegisterForNavigation<SettingsPage>();
            containerRegistry.RegisterForNavigation<WelcomeMasterDetailPage>();
            containerRegistry.RegisterForNavigation<WelcomePage>();
        }

        /// <summary>
        /// Adds nothing beyond the base behaviour; startup routing happens in OnInitialized
        /// instead.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// The base resume runs first, then the owner refresh is awaited; any exception it throws
        /// is not caught here.
        /// </summary>
        protected override async void OnResume()
        {
            base.OnResume();
            await UpdateOwnerAndSetVariables();
        }

        /// <summary>
        /// All calls go through the shared view model returned by GetInstance, so the data it holds
        /// after the refresh is what the pets screens see.
        /// </summary>
        private async Task UpdateOwnerAndSetVariables()
        {
            if (Settings.IsLoggedIn)
            {
                string url = "https://www.lostpets.example";

                // With no connection, the refresh and the status check are skipped.
                if (await PetsPageViewModel.GetInstance().CheckConnection(url))
                {
                    // The three updates are awaited one after another, so each starts only after
                    // the previous one has finished.
                    await PetsPageViewModel.GetInstance().UpdateOwnerAsync();
                    await PetsPageViewModel.GetInstance().UpdateUserTagAsync();
                    await PetsPageViewModel.GetInstance().UpdateCombosDataAsync();

                    // This runs after the three updates, so the status check sees Settings.Owner
                    // as they leave it.
                    var owner = JsonConvert.DeserializeObject<OwnerResponse>(Settings.Owner);
                    // StatusId is stored as an int, so it is compared with the enum cast to int;
                    // any status other than Suspended leaves the session as it is.
                    if (owner.StatusId == (int)UserStatus.Suspended)
                    {
                        // This is cleared before the alert, so later resumes skip the refresh
                        // until the owner logs in again.
                        Settings.IsLoggedIn = false;
                        await App.Current.MainPage.DisplayAlert(
                            AppLanguages.Info,
                            AppLanguages.OwnerSuspended,
                            AppLanguages.Accept
                        );
                        // Absolute navigation replaces the whole stack, so a suspended owner
                        // cannot press Back to return to the pages they were on.
                        await NavigationService.NavigateAsync(
                            "/WelcomeMasterDetailPage/NavigationPage/LoginPage"
                        );
                    }
                }
            }
        }
    }
}
