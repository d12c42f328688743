/*
 * Centers the map on the device's current position within a 2 km radius and drops a pin there,
 * once the geolocator service reports coordinates.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Mvvm;
using Xamarin.Forms.Maps;
using LorlaLia.Common.Services;

namespace LorlaLia.Prism.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PetAlertPage : ContentPage
    {
        private readonly IGeolocatorService _geolocatorService;
        public PetAlertPage(IGeolocatorService geolocatorService)

        {
            InitializeComponent();
            _geolocatorService = geolocatorService;
            // Started without being awaited, so the page finishes constructing before the position
            // arrives and the map moves later.
            MoveMapToCurrentPositionAsync();

        }
        private async void MoveMapToCurrentPositionAsync()
        {
            await _geolocatorService.GetLocationAsync();

            // Both coordinates must be nonzero; if either is zero, the map region and pins stay
            // unchanged.
            if (_geolocatorService.Latitude != 0 && _geolocatorService.Longitude != 0)
            {
                Position position = new Position(_geolocatorService.Latitude, _geolocatorService.Longitude);
                MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(position, Distance.FromKilometers(2)));

                Pin pin = new Pin
                {
                    Label = "Está aquí",
                    Address = "Punto de Alerta",
                    Position = position,
                    Type = PinType.SearchResult
                };

               
                // Adds to the existing pins without clearing them.
                MyMap.Pins.Add(pin);
            }
        }
    }
}
