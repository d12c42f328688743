/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorlaLia.Prism.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PetAlertsHistoryPage : ContentPage
    {
        public PetAlertsHistoryPage()
        {
            // Builds the controls declared in XAML; omitting this leaves the page empty.
            InitializeComponent();
        }
    }
}
