/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled with the app.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorlaLia.Prism.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherAlertsPage : ContentPage
    {
        public OtherAlertsPage()
        {
            // Builds the controls declared in XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
