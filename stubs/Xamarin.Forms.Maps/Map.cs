// Stand-in for Xamarin.Forms.Maps: the map view, its pins and regions. There is no map renderer
// here; the host shows the pins as text and raises a pin's info window click.
using System;
using System.Collections.ObjectModel;

namespace Xamarin.Forms.Maps
{
    public enum MapType
    {
        Street
    }

    public enum PinType
    {
        SearchResult
    }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public struct Distance
    {
        public static Distance FromKilometers(double kilometers) => new Distance();
    }

    public class MapSpan
    {
        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan();
    }

    public class PinClickedEventArgs : EventArgs
    {
    }

    public class Pin : Element
    {
        public string Label { get; set; }

        public string Address { get; set; }

        public Position Position { get; set; }

        public PinType Type { get; set; }

        public event EventHandler<PinClickedEventArgs> InfoWindowClicked;

        /// <summary>
        /// What the platform calls when the user taps the pin's info window.
        /// </summary>
        public void SendInfoWindowClick()
        {
            InfoWindowClicked?.Invoke(this, new PinClickedEventArgs());
        }
    }

    public class Map : View
    {
        public ObservableCollection<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public MapType MapType { get; set; }

        public bool IsShowingUser { get; set; }

        /// <summary>
        /// There is no map drawn here, so there is no region to move to.
        /// </summary>
        public void MoveToRegion(MapSpan mapSpan)
        {
        }
    }
}
