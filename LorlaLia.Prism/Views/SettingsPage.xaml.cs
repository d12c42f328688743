/*
 * Keeps the two alert switches on the settings page mutually exclusive, and enables the range
 * entry only while the in-range switch is on, resetting it to "0" otherwise.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorlaLia.Prism.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage
    {
        public SettingsPage()
        {
            this.InitializeComponent();
        }

        private void ReceiveAllAlerts_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // This runs on any property change of the switch, not only on toggling, so it reads
            // the switch's current state instead of using the event arguments.
            bool isToggled = (sender as Switch).IsToggled;
            if(isToggled == true)
            {
                ReceiveAlertsInRange.IsToggled = false;
                ReceiveAlertsRangeKm.IsEnabled = false;
                ReceiveAlertsRangeKm.Text = "0";
            }
        }

        private void ReceiveAlertsInRange_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            bool isToggled = (sender as Switch).IsToggled;
            if(isToggled == true)
            {
                // Turning the all-alerts switch off raises that switch's own handler, which does
                // nothing when off, so the range entry stays enabled.
                ReceiveAllAlerts.IsToggled = false;
                ReceiveAlertsRangeKm.IsEnabled = true;
                ReceiveAlertsRangeKm.Focus();
            }
            else
            {
                ReceiveAlertsRangeKm.IsEnabled = false;
                ReceiveAlertsRangeKm.Text = "0";
            }
        }
    }
}
