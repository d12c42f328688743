/*
 * Code-behind for a Xamarin.Forms content page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorlaLia.Prism.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RememberPasswordPage : ContentPage
    {
        public RememberPasswordPage()
        {
            // Builds the controls declared in XAML; they do not exist until this runs.
            InitializeComponent();
        }
    }
}
