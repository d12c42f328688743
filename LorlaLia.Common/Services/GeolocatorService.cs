/*
 * Fetches one device position through the Geolocator plugin and keeps it in Latitude and
 * Longitude, which callers read after awaiting GetLocationAsync; the properties hold the last
 * result until the next call.
 */
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Threading.Tasks;

namespace LorlaLia.Common.Services
{
    public class GeolocatorService : IGeolocatorService
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public async Task GetLocationAsync()
        {
            try
            {
                Position position = await CrossGeolocator.Current.GetPositionAsync();
                Latitude = position.Latitude;
                Longitude = position.Longitude;
            }
            catch (Exception)
            {
                // No fix leaves (0, 0), which callers read as no location.
                Latitude = 0;
                Longitude = 0;
            }
        }
    }
}
