/*
 * Code-behind for a Xamarin.Forms page whose content comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorlaLia.Prism.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapListPage : ContentPage
    {
        public MapListPage()
        {
            // Builds the XAML-declared controls, which stay unset until this call runs.
            InitializeComponent();
        }
    }
}
