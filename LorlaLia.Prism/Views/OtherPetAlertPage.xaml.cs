/*
 * Asks the geolocator service for the device location when the page is built and, if both
 * coordinates are nonzero, centres the map on that point with a 2 km radius and drops a pin there.
 */
using LorlaLia.Common.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace LorlaLia.Prism.Views
{
    public partial class OtherPetAlertPage : ContentPage
    {
        readonly IGeolocatorService _geolocatorService;
        public OtherPetAlertPage(IGeolocatorService geolocatorService)
        {
            InitializeComponent();

            _geolocatorService = geolocatorService;

            // Not awaited, so the constructor returns before the location arrives and the map
            // moves later.
            MoveMapToCurrentPositionAsync();
        }

        async void MoveMapToCurrentPositionAsync()
        {
            // The result is read back from the service's Latitude and Longitude properties, not
            // from a return value.
            await _geolocatorService.GetLocationAsync();
            // A zero in either coordinate counts as no fix, and the map is left untouched.
            if (_geolocatorService.Latitude != 0 && _geolocatorService.Longitude != 0)
            {
                var position = new Position(_geolocatorService.Latitude, _geolocatorService.Longitude);
                MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                                                    position, Distance.FromKilometers(2)
                                     ));

                Pin p = new Pin
                {
                    Label = "Está aquí",
                    Address = "Punto de Alerta",
                    Position = position,
                    Type = PinType.SearchResult
                };
                MyMap.Pins.Add(p);
            }
        }
    }
}
