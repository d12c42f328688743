/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace LorlaLia.Prism.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PetsPage : ContentPage
    {
        public PetsPage()
        {
            // Builds the controls declared in the XAML, so it must run before they are accessed.
            InitializeComponent();
        }
    }
}
