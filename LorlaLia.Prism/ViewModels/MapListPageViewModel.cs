/*
 * Builds a nearest-first list of map alerts. The constructor registers the instance as a static
 * singleton that row items use for busy state and messages, then starts loading without waiting.
 * Loading reads the alert pins cached as JSON in Settings.MapPinAlerts and gets the device
 * position from the geolocator. It then computes each pin's distance in kilometres and its display
 * text, and sorts the rows by distance. The map command clears the stored pet and alert detail and
 * jumps to the map page under the shell that matches the login state.
 */
using LorlaLia.Common.Const;
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Dto.Response;
using LorlaLia.Prism.Helpers;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;

namespace LorlaLia.Prism.ViewModels
{
    public class MapListPageViewModel : ProcessingViewModel
    {
        /// <summary>
        /// Holds the most recently constructed page; it is null until one is built, and a newer
        /// page replaces it.
        /// </summary>
        private static MapListPageViewModel _instance;

        public readonly INavigationService _navigationService;
        private readonly IApiService _apiService;
        private readonly IGeolocatorService _geolocatorService;
        private ObservableCollection<MapListItemViewModel> _mapListItems;
        private DelegateCommand _viewMapCommand;

        public MapListPageViewModel(
            INavigationService navigationService,
            IApiService apiService,
            IGeolocatorService geolocatorService) : base(navigationService, apiService) 
        {
            // Assigned before loading starts, so rows created during loading can reach this page
            // through GetInstance.
            _instance = this;
            _navigationService = navigationService;
            _apiService = apiService;
            _geolocatorService = geolocatorService;
            this.Title = AppLanguages.TitleMapListPage;
            // Not awaited: the constructor returns while the location and the list are still
            // pending.
            LoadMapListItems();
        }

        public static MapListPageViewModel GetInstance()
        {
            return _instance;
        }

        public ObservableCollection<MapListItemViewModel> MapListItems
        {
            get => _mapListItems;
            set => SetProperty(ref _mapListItems, value);
        }

        public DelegateCommand ViewMapCommand => _viewMapCommand ?? (_viewMapCommand = new DelegateCommand(ViewMap));

        private async void ViewMap()
        {
            Settings.Pet = null;
            Settings.PetAlertDetail = null;
            if (!Settings.IsLoggedIn)
            {
                // Absolute paths replace the whole navigation stack; guests get the welcome shell,
                // owners the main shell.
                await _navigationService.NavigateAsync("/WelcomeMasterDetailPage/NavigationPage/MapPage");
                return;
            }
            await _navigationService.NavigateAsync("/LorlaLiaMasterDetailPage/NavigationPage/MapPage");
        }

        private async void LoadMapListItems()
        {
            Processing(true);

            List<MapPinPetAlertResponse> mapPinAlerts = JsonConvert.DeserializeObject<List<MapPinPetAlertResponse>>(Settings.MapPinAlerts);
            // It waits for a GPS fix before building the list; without one (a zero latitude or
            // longitude) it says so and ends the busy state.
            await _geolocatorService.GetLocationAsync();
            if (_geolocatorService.Latitude == 0 || _geolocatorService.Longitude == 0)
            {
                Processing(false);
                await ShowErrorMessage(MessagesConst.LatLongNotFound);
                return;
            }

            Location sourceCoordinates = new Location(_geolocatorService.Latitude, _geolocatorService.Longitude);

            // Distance holds kilometres for ordering and DistanceToString the display text;
            // OrderBy sorts ascending, nearest first, and keeps the input order for equal
            // distances.
            var mapListItems = mapPinAlerts.Select(mp => new MapListItemViewModel(_navigationService, _apiService)
            {
                Code = mp.Code,
                Source = mp.Source,
                IconUrl = mp.IconUrl,
                Label = mp.Label,
                Address = mp.Address,
                CreatedOn = mp.CreatedOn,
                CreatedOnToString = mp.CreatedOnToString,
                Distance = GetDistance(sourceCoordinates, new Location(mp.Latitude, mp.Longitude)),
                DistanceToString = GetDistanceToString(sourceCoordinates, new Location(mp.Latitude, mp.Longitude)),
                District = mp.District,
            }).OrderBy(x => x.Distance);
            MapListItems = new ObservableCollection<MapListItemViewModel>(mapListItems);

            Processing(false);
        }

        private double GetDistance(Location sourceCoordinates, Location destinationCoordinates)
        {
            return Location.CalculateDistance(sourceCoordinates, destinationCoordinates, DistanceUnits.Kilometers);
        }

        private string GetDistanceToString(Location sourceCoordinates, Location destinationCoordinates)
        {
            double distance = Location.CalculateDistance(sourceCoordinates, destinationCoordinates, DistanceUnits.Kilometers);
            // Under one kilometre the text is in metres rounded to a whole number, so 0.3456 km
            // becomes 345.6 and then 346 mts; otherwise it is kilometres to one decimal, so 2.36
            // km gives 2.4 kms.
            if (distance < 1)
            {
                distance = distance * 1000;
                return $"{Convert.ToInt32(distance)} mts";
            }

            return $"{Math.Round(distance, 1)} kms";
        }
    }
}
