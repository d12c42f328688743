/*
 * Shows a map that centres on the device's location and places pins for pet alerts read from a
 * JSON string in settings. The constructor starts the location lookup without awaiting it and then
 * adds pins synchronously. Tapping a pin's info window asks the view model to load that alert and
 * navigates only if loading succeeds.
 */
using LorlaLia.Common.Helpers;
using LorlaLia.Common.Services;
using LorlaLia.Prism.Extended;
using LorlaLia.Prism.ViewModels;
using Newtonsoft.Json;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace LorlaLia.Prism.Views
{
    public partial class MapPage : ContentPage
    {
        private readonly IGeolocatorService _geolocatorService;
        public MapPage() : this(new GeolocatorService())
        {

        }

        public MapPage(IGeolocatorService geolocatorService)
        {
            InitializeComponent();
            _geolocatorService = geolocatorService;
            // Runs as async void and is not awaited, so the constructor goes on before the
            // location is known.
            MoveMapToCurrentPositionAsync();
            ShowMapPins();
        }

        private async void MoveMapToCurrentPositionAsync()
        {
            await _geolocatorService.GetLocationAsync();
            // A zero on either coordinate counts as no fix, and the map keeps its default region.
            if (_geolocatorService.Latitude != 0 && _geolocatorService.Longitude != 0)
            {
                customMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(_geolocatorService.Latitude, _geolocatorService.Longitude), Distance.FromKilometers(3)));
            }
        }

        private void ShowMapPins()
        {
            CustomPin newPin = null;
            // A null or empty list leaves the map without pins.
            var petAlerts = JsonConvert.DeserializeObject<System.Collections.Generic.List<Dto.Response.MapPinPetAlertResponse>>(Settings.MapPinAlerts);
            if (petAlerts != null && petAlerts.Any())
            {
                foreach (var alert in petAlerts)
                {
                    newPin = GetCustomPin(alert);
                    newPin.InfoWindowClicked += InfoWindowClicked;
                    customMap.Pins.Add(newPin);
                }
                // These pins are separate objects from those added to Pins and carry no click
                // handler.
                customMap.CustomPins = petAlerts.Select(x => GetCustomPin(x)).ToList();
            }
        }

        private async void InfoWindowClicked(object sender, PinClickedEventArgs e)
        {
            // The cast throws unless the binding context is a MapPageViewModel.
            var vm = (MapPageViewModel)BindingContext;
            var clickedPin = (CustomPin)sender;
            // Guid.Parse throws if the pin's Code is not a GUID string.
            if (await vm.LoadPetAlertDetails(Guid.Parse(clickedPin.Code), clickedPin.Source))
            {
                await vm._navigationService.NavigateAsync("PetAlertDetailPage");
            }

        }

        private CustomPin GetCustomPin(Dto.Response.MapPinPetAlertResponse alert)
        {
            return new CustomPin
            {
                Code = alert.Code,
                Source = alert.Source,
                IconUrl = alert.IconUrl,
                Label = alert.Label,
                Address = alert.Address,
                Position = new Position(alert.Latitude, alert.Longitude),
                Type = PinType.SearchResult,
            };
        }
    }
}
