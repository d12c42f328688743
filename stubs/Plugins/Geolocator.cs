// Stand-in for Plugin.Geolocator (the device GPS): the fix is the "lat,lon" that LORLALIA_POSITION
// holds; unset, there is no fix and the position is (0, 0).
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static GeolocatorImplementation Current { get; } = new GeolocatorImplementation();
    }

    public class GeolocatorImplementation
    {
        /// <summary>
        /// Takes no timeout or cancellation token, unlike the plugin's GetPositionAsync, whose
        /// optional arguments bound how long it waits for a fix.
        /// </summary>
        public Task<Position> GetPositionAsync()
        {
            string[] parts = (Environment.GetEnvironmentVariable("LORLALIA_POSITION") ?? string.Empty).Split(',');
            Position position = parts.Length == 2
                ? new Position(double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture))
                : new Position(0, 0);
            return Task.FromResult(position);
        }
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
