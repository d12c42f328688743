/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using LorlaLia.Prism.ViewModels;
using Prism.Mvvm;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LorlaLia.Prism.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PetAlbumPage : ContentPage
    {
        public PetAlbumPage()
        {
            // Creates the controls declared in the XAML; they don't exist before this call.
            InitializeComponent();
        }
    }
}
