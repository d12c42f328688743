/*
 * Shows one pet alert on a map: once the XAML controls exist, it reads the alert saved as JSON in
 * Settings.PetAlertDetail, centres the map on the alert's coordinates and adds one labelled pin
 * there.
 */
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using LorlaLia.Common.Helpers;
using Newtonsoft.Json;
using LorlaLia.Dto.Response;
using Xamarin.Forms.Xaml;

namespace LorlaLia.Prism.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PetAlertDetailPage : ContentPage
    {
        public PetAlertDetailPage()
        {
            InitializeComponent();

            // Must follow InitializeComponent, because MyMap only exists after the XAML is loaded.
            MoveAndShowPin();
        }

        private void MoveAndShowPin()
        {
            var alert = JsonConvert.DeserializeObject<PetAlertDetailResponse>(Settings.PetAlertDetail);
            // The stored number is cast straight to the enum, so the text chosen below depends
            // only on that number.
            var source = (Common.Enums.PetAlertSource)alert.Source;

            var latitude = alert.Latitude;
            var longitude = alert.Longitude;

            // Any source other than Pet or Free keeps these empty, giving a pin with no text.
            string pinTitle = string.Empty;
            string pinDetail = string.Empty;

            if (source == Common.Enums.PetAlertSource.Pet)
            {
                pinTitle = alert.Name ?? "";
                pinDetail = "Propietario: " + alert.OwnerName;
            }
            else if (source == Common.Enums.PetAlertSource.Free)
            {
                // The title takes the form "type gender - alert type", built from the three
                // fields.
                pinTitle = $"{alert.PetType} {alert.PetGender} - {alert.PetAlertType}";
                pinDetail = "Alerta de: " + alert.OwnerName;
            }


            // The map centres on the pin's position with a 2 km radius, so the pin opens in the
            // middle of the view.
            MyMap.MoveToRegion(MapSpan.FromCenterAndRadius(
                            new Position(latitude, longitude), Distance.FromKilometers(2)));

            var pin = new Pin
            {
                Label = pinTitle,
                Address = pinDetail,
                Position = new Position(latitude, longitude),
                Type = PinType.SearchResult
            };

            MyMap.Pins.Add(pin);
        }
    }
}
